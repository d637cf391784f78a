using GameFramework.Modules;
using UnityEngine;

namespace GameFramework.UI
{
    /// <summary>
    /// A window shown over the active screen; it leaves the screen as it is.
    /// </summary>
    public abstract class WindowBase : MonoBehaviour, IWindow
    {
        public virtual void Show()
        {
            gameObject.SetActive(true);
            OnShow();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            OnHide();
        }

        public virtual void OnShow()
        {
        }

        public virtual void OnHide()
        {
        }
    }
}
