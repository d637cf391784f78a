using System;
using System.IO;
using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// Data saved as JSON (JsonUtility's field rules) to persistentDataPath/TypeName.json; the
    /// core loads it from there when it creates one.
    /// </summary>
    [Serializable]
    public abstract class DataSession
    {
        public void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath(GetType()), JsonUtility.ToJson(this));
        }

        /// <summary>
        /// A missing save gives the type's defaults.
        /// </summary>
        internal static DataSession Load(Type type)
        {
            var data = (DataSession) Activator.CreateInstance(type);
            var path = FilePath(type);
            if (File.Exists(path))
                JsonUtility.FromJsonOverwrite(File.ReadAllText(path), data);
            return data;
        }

        private static string FilePath(Type type)
        {
            return Path.Combine(Application.persistentDataPath, type.Name + ".json");
        }
    }
}
