using System.Collections.Generic;
using GameFramework.Modules;
using UnityEngine;
using Type = System.Type;

namespace GameFramework.UI
{
    /// <summary>
    /// Knows every ScreenBase and WindowBase in the scene, inactive ones included: each is added
    /// to the core and hidden until the game shows it. Objects made after the scene's Awake are
    /// picked up when the core is activated.
    /// </summary>
    public class GameModuleUI : IGameUI, IAwake
    {
        private readonly List<IGameUiComponent> _items = new List<IGameUiComponent>();

        public IScreen ActiveScreen { get; set; }

        public Type ServiceInterface => typeof(IGameUI);

        public GameModuleUI()
        {
            Collect();
        }

        public void OnAwake()
        {
            Collect();
        }

        public T Get<T>() where T : class, IGameUiComponent
        {
            foreach (var item in _items)
            {
                if (item is T found)
                    return found;
            }
            return null;
        }

        public T Show<T>() where T : class, IGameUiComponent
        {
            var item = Get<T>();
            if (item != null)
                item.Show();
            return item;
        }

        public T Hide<T>() where T : class, IWindow
        {
            var item = Get<T>();
            if (item != null)
                item.Hide();
            return item;
        }

        /// <summary>
        /// Shows the active screen's back screen and returns it; null shows nothing.
        /// </summary>
        public IScreen BackScreen()
        {
            var back = ActiveScreen?.BackScreen();
            if (back != null)
                back.Show();
            return back;
        }

        private void Collect()
        {
            // Screens are windows too.
            foreach (var window in Object.FindObjectsOfType<WindowBase>(true))
                Register(window);
        }

        private void Register(WindowBase window)
        {
            if (_items.Contains(window))
                return;

            _items.Add(window);
            window.gameObject.SetActive(false);
            GameServiceLocator<DataOptions>.Add(window);
        }
    }
}
