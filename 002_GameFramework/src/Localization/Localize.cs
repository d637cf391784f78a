using UnityEngine;
using UnityEngine.UI;

namespace GameFramework.Localization
{
    /// <summary>
    /// Sets the Text on this object to the translation of key, on Start and on every language
    /// change.
    /// </summary>
    public class Localize : MonoBehaviour
    {
        public string key;

        private void Start()
        {
            GameServiceLocator<DataOptions>.Localization.OnLocalize += OnLocalize;
            OnLocalize();
        }

        private void OnLocalize()
        {
            var localization = GameServiceLocator<DataOptions>.Localization;
            // A destroyed component stops listening.
            if (this == null)
            {
                localization.OnLocalize -= OnLocalize;
                return;
            }

            var text = GetComponent<Text>();
            if (text != null)
                text.text = localization.Get(key);
        }
    }
}
