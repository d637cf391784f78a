using GameFramework;
using UnityEngine;

namespace Stores
{
    /// <summary>
    /// The game's page in the store, opened by the rating window.
    /// </summary>
    public class RateLink : IStoreLinks, ICreateOnRequest
    {
        public string Market => "market://details?id=" + Application.identifier;
        public string Url => "https://play.google.com/store/apps/details?id=" + Application.identifier;

        public void Open()
        {
            Application.OpenURL(Url);
        }
    }
}
