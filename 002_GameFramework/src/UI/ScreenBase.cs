using GameFramework.Modules;

namespace GameFramework.UI
{
    /// <summary>
    /// A window that takes the whole UI: showing one hides the active screen and takes its place
    /// as UI.ActiveScreen.
    /// </summary>
    public abstract class ScreenBase : WindowBase, IScreen
    {
        private ScreenBase _backScreen;

        public override void Show()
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
            base.Show();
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
