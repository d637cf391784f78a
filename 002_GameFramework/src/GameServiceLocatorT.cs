using GameFramework.Core;
using GameFramework.Modules;

namespace GameFramework
{
    /// <summary>
    /// Static access to the running game. The core is created on first access, so an Add from an
    /// Awake that runs before the scene's GameScene works; modules are the core's services.
    /// </summary>
    public class GameServiceLocator<T> where T : DataOptions
    {
        private static GameCore _core;

        public static IGameCore Core => _core ?? (_core = new GameCore());
        public static T Options => Core.Get<T>();
        public static ApplicationEvents Application { get; private set; } = new ApplicationEvents();
        public static GameState State { get; private set; } = new GameState();
        public static GameEvents Events { get; } = new GameEvents();
        public static GameTicks Ticks { get; private set; } = new GameTicks();

        public static IGameUI UI => Core.GetService<IGameUI>();
        public static IGameSound Sound => Core.GetService<IGameSound>();
        public static ILocalization Localization => Core.GetService<ILocalization>();
        public static IGameStore Store => Core.GetService<IGameStore>();
        public static IGameAds Ads => Core.GetService<IGameAds>();

        public static object Add(object obj) => Core.Add(obj);
        public static TItem Get<TItem>() => Core.Get<TItem>();

        /// <summary>
        /// Starts a fresh core, ticks, application events and state for a new scene. Live
        /// components that registered in an Awake before the scene's GameScene stay registered.
        /// </summary>
        internal static void Reset()
        {
            var old = _core;
            _core = new GameCore();
            Ticks = new GameTicks();
            Application = new ApplicationEvents();
            State = new GameState();

            if (old != null)
            {
                foreach (var component in old.LiveComponents())
                    _core.Add(component);
            }
        }
    }
}
