namespace GameFramework.Modules {
    /// <summary>
    /// A window that takes the whole UI; BackScreen names the screen the back action goes to.
    /// </summary>
    public interface IScreen : IWindow {
        IScreen BackScreen();
    }
}
