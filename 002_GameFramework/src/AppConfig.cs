using System.Collections.Generic;
using GameFramework.Modules;
using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// The application's settings asset; the scene adds it to the core and the store reads its
    /// products.
    /// </summary>
    public class AppConfig : ScriptableObject
    {
        public string PrivacyUrl;
        public List<StoreProduct> Products = new List<StoreProduct>();
    }
}
