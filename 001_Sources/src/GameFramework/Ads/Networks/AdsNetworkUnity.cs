using GameFramework.Modules;
using UnityEngine;
using UnityEngine.Advertisements;

namespace GameFramework.Ads.Networks {
    [CreateAssetMenu(fileName = "NetworkUnity", menuName = "GameFramework/Ads/Networks/Unity")]
    public class AdsNetworkUnity : AdsNetwork, IAdRewarded {
        [SerializeField] string _androidGameId;
        [SerializeField] string _iosGameId;
        ShowOptions _options;
        const string rewardedVideo = "rewardedVideo";
        public override void Init(IAdNetworkEvents events, bool hasConsent) {
            base.Init(events, hasConsent);
#if UNITY_IOS
            Advertisement.Initialize(_iosGameId);
#else
            Advertisement.Initialize(_androidGameId);
#endif
            // Consent goes through "gdpr" metadata as the string "true" or "false".
            MetaData gdpr = new MetaData("gdpr");
            gdpr.Set("consent", hasConsent ? "true" : "false");
            Advertisement.SetMetaData(gdpr);
            // Built once here and reused for every ShowRewarded call.
            _options = new ShowOptions { resultCallback = OnRewarded };
        }

        public void ShowRewarded() {
            Advertisement.Show(rewardedVideo, _options);
        }
        void OnRewarded(ShowResult showResult) {
            // Only a video watched to the end is rewarded; a skipped or failed one is a cancel.
            if (showResult == ShowResult.Finished)
                _events.OnRewardedComplete();
            else
                _events.OnRewardedCanceled();
            // The result comes when the video is closed; the module waits for that close.
            _events.OnRewardedClose();
        }
        public override bool IsReadyRewarded => Advertisement.IsReady(rewardedVideo);
    }

}
