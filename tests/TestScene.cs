using System;
using System.IO;
using System.Reflection;
using GameFramework;
using GameFramework.Common;
using GameFramework.Core;
using UnityEngine;
using Xunit;

// Every test builds its own scene on the same static engine, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A fresh scene for a test: the last one destroyed, saves in a new folder.
    /// </summary>
    public static class TestScene
    {
        public static string NewSaveFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "parking-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
            return folder;
        }

        /// <summary>
        /// Clears the engine, then starts a scene of type T set up by configure, and runs the
        /// frames that activate the core.
        /// </summary>
        public static T Start<T>(Action<T> configure = null, bool newSaves = true) where T : GameScene
        {
            Host.Reset();
            ResetGameStatics();
            if (newSaves)
                NewSaveFolder();
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            var scene = go.AddComponent<T>();
            scene.config = ScriptableObject.CreateInstance<AppConfig>(); // the scene's asset, as Unity's has
            configure?.Invoke(scene);
            go.SetActive(true);
            Host.Frame();
            Host.Frame();
            return scene;
        }

        /// <summary>
        /// The game keeps its services and pools in statics, as a Unity process would across one
        /// scene; a test's new scene needs them new.
        /// </summary>
        static void ResetGameStatics()
        {
            var game = typeof(Sources.Game);
            foreach (var field in game.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                field.SetValue(null, null);
            foreach (var field in game.GetFields(BindingFlags.Static | BindingFlags.Public))
            {
                if (field.FieldType == typeof(Pool))
                    field.SetValue(null, new Pool(field.Name));
            }
        }
    }
}
