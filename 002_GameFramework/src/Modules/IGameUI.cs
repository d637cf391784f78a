/*
 * UI module contract. Components can be shown, and windows can also be hidden. The module gets,
 * shows or hides them by type, tracks the active screen, and navigates back.
 */
namespace GameFramework.Modules {
    public interface IGameUiComponent {
        void Show();
    }

    public interface IWindow : IGameUiComponent {
        void Hide();
    }

    public interface IGameUI : IGameModule, IGlobal {
        IScreen ActiveScreen { get; set; }

        T Get<T>() where T : class, IGameUiComponent;
        T Show<T>() where T : class, IGameUiComponent;
        T Hide<T>() where T : class, IWindow;
        IScreen BackScreen();
    }
}
