using System.Collections;
using System.Collections.Generic;
using GameFramework.Localization;
using GameFramework.Processing;
using GameFramework.Sounds;
using GameFramework.Store;
using GameFramework.UI;
using UnityEngine;

namespace GameFramework.Core
{
    /// <summary>
    /// The scene's start object: Awake builds a fresh core with the config, the data modules and
    /// the framework's modules, then Setup; the core is activated a frame after Start, so every
    /// scene object is registered first. Drives Ticks and turns focus, pause and quit into
    /// ApplicationEvents, saving every session on pause and quit.
    /// </summary>
    public class GameScene : MonoBehaviour
    {
        public AppConfig config;
        public List<ScriptableObject> dataModules = new List<ScriptableObject>();
        public GameInput.InputMode inputMode = GameInput.InputMode.Mode3D;

        private ProcessingLaunches _launches;
        private float _seconds;

        private static IGameCore Core => GameServiceLocator<DataOptions>.Core;
        private static GameTicks Ticks => GameServiceLocator<DataOptions>.Ticks;
        private static ApplicationEvents Events => GameServiceLocator<DataOptions>.Application;

        private void Awake()
        {
            GameServiceLocator<DataOptions>.Reset();

            Core.Add(config);

            foreach (var module in dataModules)
            {
                if (module is IDataModule data)
                    data.Instantiate();
            }

            Core.Add<GameModuleUI>();
            Core.Add<GameModuleSound>();
            Core.Add<GameModuleLocalization>();
            Core.Add<GameModuleStore>();

            if (inputMode == GameInput.InputMode.Mode2D)
                Core.Add<GameInput2D>();
            else if (inputMode == GameInput.InputMode.Mode3D)
                Core.Add<GameInput3D>();

            Core.Add<ProcessingOptions>();
            _launches = Core.Add<ProcessingLaunches>();

            Setup();
        }

        /// <summary>
        /// The game's own objects; called at the end of Awake, before the core is activated.
        /// </summary>
        protected virtual void Setup()
        {
        }

        private void Start()
        {
            StartCoroutine(Activate());
        }

        private IEnumerator Activate()
        {
            yield return null;
            Core.Activate();
        }

        private void Update()
        {
            Ticks.OnTick(Time.deltaTime);

            _seconds += Time.deltaTime;
            while (_seconds >= 1)
            {
                _seconds -= 1;
                Ticks.OnSecondsTick(1);
            }
        }

        private void LateUpdate()
        {
            Ticks.OnLateTick();
            Ticks.OnEndTick();
        }

        private void FixedUpdate()
        {
            Ticks.OnFixedTick();
        }

        private void OnApplicationFocus(bool focus)
        {
            Events.FireOnFocus(focus);
            _launches.OnFocus(focus);
        }

        private void OnApplicationPause(bool pause)
        {
            Events.FireOnPause(pause);
            if (pause)
                Save();
        }

        private void OnApplicationQuit()
        {
            GameServiceLocator<DataOptions>.State.Quitting = true;
            Events.FireOnClosing();
            Save();
        }

        private void Save()
        {
            Events.FireOnPrepareSavingData();
            Core.SaveSessions();
        }
    }
}
