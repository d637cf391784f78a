using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// Settings asset of module T: Instantiate adds this data to the core, then creates the module,
    /// which reads the data in its constructor.
    /// </summary>
    public abstract class DataModule<T> : ScriptableObject, IDataModule where T : class, new()
    {
        public void Instantiate()
        {
            GameServiceLocator<DataOptions>.Core.Add(this);
            GameServiceLocator<DataOptions>.Core.Add<T>();
        }
    }
}
