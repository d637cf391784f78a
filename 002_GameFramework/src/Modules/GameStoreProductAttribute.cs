using UnityEngine;

namespace GameFramework.Modules {
    /// <summary>
    /// Marks a string field that holds a store product name.
    /// </summary>
    public class GameStoreProductAttribute : PropertyAttribute {
    }
}
