using GameFramework.Modules;
using UnityEngine;

namespace GameFramework.UI
{
    /// <summary>
    /// A screen: showing one hides the active screen and takes its place as UI.ActiveScreen.
    /// </summary>
    public abstract class ScreenBase : MonoBehaviour, IScreen
    {
        private ScreenBase _backScreen;

        public void Show()
        {
            var ui = GameServiceLocator<DataOptions>.UI;
            var active = ui.ActiveScreen;
            if (!ReferenceEquals(active, this))
            {
                if (active != null)
                    active.Hide();
                _backScreen = active as ScreenBase;
            }

            ui.ActiveScreen = this;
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

        /// <summary>
        /// The screen that was active before this one was shown.
        /// </summary>
        public virtual ScreenBase BackScreen()
        {
            return _backScreen;
        }

        IScreen IScreen.BackScreen()
        {
            return BackScreen();
        }
    }
}
