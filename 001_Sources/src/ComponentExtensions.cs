using UnityEngine;

namespace Sources
{
    public static class ComponentExtensions
    {
        /// <summary>
        /// Shows or hides a UI element (Text, Image, Button) by its whole object.
        /// </summary>
        public static void SetActive(this Component component, bool value)
        {
            component.gameObject.SetActive(value);
        }
    }
}
