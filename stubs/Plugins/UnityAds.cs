// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): no ads are served; once initialized
// with a non-empty game id every placement is ready, and a show is logged and reports the video
// watched to the end.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Advertisements {
    /// <summary>
    /// The stand-in's only outcome: a shown video is watched to the end.
    /// </summary>
    public enum ShowResult {
        Finished
    }

    public class ShowOptions {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public class MetaData {
        readonly string _category;
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public MetaData(string category) {
            _category = category;
        }

        public void Set(string key, object value) {
            _values[key] = value;
        }

        public override string ToString() =>
            string.Join(", ", _values.Select(pair => _category + "." + pair.Key + "=" + pair.Value));
    }

    public static class Advertisement {
        static string _gameId;

        public static void Initialize(string gameId) {
            _gameId = gameId;
            Debug.Log("[UnityAds] initialize " + gameId);
        }
        public static void SetMetaData(MetaData metaData) {
            Debug.Log("[UnityAds] metadata " + metaData);
        }
        public static bool IsReady(string placementId) => !string.IsNullOrEmpty(_gameId);
        public static void Show(string placementId, ShowOptions showOptions) {
            if (!IsReady(placementId))
                return;
            Debug.Log("[UnityAds] " + placementId + " shown, finished");
            NextFrame.Run(() => showOptions?.resultCallback?.Invoke(ShowResult.Finished));
        }
    }
}
