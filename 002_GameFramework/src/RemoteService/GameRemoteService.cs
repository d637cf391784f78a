using System;
using UnityEngine;

namespace GameFramework.RemoteService
{
    /// <summary>
    /// Module of a DataService asset; it keeps the service url and sends nothing by itself.
    /// </summary>
    public class GameRemoteService : IGameModule
    {
        private readonly string _url;

        public GameRemoteService()
        {
            _url = GameServiceLocator<DataOptions>.Get<DataService>().ServiceUrl;
            Debug.Log("Game Remote Service: " + _url);
        }

        public Type ServiceInterface => typeof(GameRemoteService);
    }
}
