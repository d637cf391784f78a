using GameFramework;
using UnityEngine;

namespace Stores
{
    /// <summary>
    /// The game's page in the store, opened by the rating window.
    /// </summary>
    public class RateLink : IStoreLinks, ICreateOnRequest
    {
        // No package id is given anywhere in the project; this one stands for the game's.
        private const string PackageName = "com.sources.carparking";

        public string Market => "market://details?id=" + PackageName;
        public string Url => "https://play.google.com/store/apps/details?id=" + PackageName;

        public void Open()
        {
            Application.OpenURL(Url);
        }
    }
}
