/*
 * Menu-creatable data module holding the URL used by GameRemoteService.
 */
using UnityEngine;

namespace GameFramework.RemoteService
{
    [CreateAssetMenu(fileName = "DataService", menuName = "GameFramework/RemoteService")]
    public class DataService : DataModule<GameRemoteService>
    {
        public string ServiceUrl = "http://localhost/service.php";
    }
}
