using System;

namespace GameFramework.Modules {
    /// <summary>
    /// A store item: its name as the store knows it, and the amount it gives.
    /// </summary>
    [Serializable]
    public class StoreProduct {
        public string name;
        public int value;
    }
}
