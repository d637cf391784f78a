using GoogleMobileAds.Api;
using GameFramework.Attributes;
using GameFramework.Modules;
using UnityEngine;

namespace GameFramework.Ads.Networks {

    [CreateAssetMenu(fileName = "NetworkAdmob", menuName = "GameFramework/Ads/Networks/Admob")]
    public class AdsNetworkAdmob : AdsNetwork, IAdInterstitial, IAdBanner, IAdRewarded {

        [System.Serializable]
        public struct AdmobKeys {
            [Header("Код приложения")]
            public string App;
            [Header("Код маленького банера")]
            public string Banner;
            [Header("Код полноэкранного банера")]
            public string Interstitial;
            [Header("Код видео за монетку")]
            public string Rewarded;
            [Header("Тестирование")]
            public bool TestMode;
            public string TestDeviceID;
            [Header("Игра для детей")]
            public bool ChildTag;
        }

        [FoldoutGroupClass("Android")]
        [SerializeField] AdmobKeys _androidKeys;
        [FoldoutGroupClass("iOS")]
        [SerializeField] AdmobKeys _iosKeys;

        /// <summary>
        /// Set from consent in Init. When true, every request carries the "npa" = "1" extra.
        /// </summary>
        bool _npa;

#if UNITY_IOS
        AdmobKeys keys => _iosKeys;
#else
        AdmobKeys keys => _androidKeys;
#endif
        BannerView _bannerAd;
        BannerView _cachedBannerAd;
        InterstitialAd _interstitialAd;

        RewardBasedVideoAd _rewarded;
        bool _rewardedComplete;
        /// <summary>
        /// Test mode returns early, so the child-directed tag applies only outside test mode. The
        /// npa extra applies in both modes.
        /// </summary>
        AdRequest GetRequest() {
            var builder = new AdRequest.Builder();
            if (_npa) {
                builder.AddExtra("npa", "1");
            }
            if (keys.TestMode) {
                return builder.AddTestDevice("SIMULATOR").AddTestDevice(keys.TestDeviceID).Build();
            } else {
                if (keys.ChildTag)
                    builder.TagForChildDirectedTreatment(true); // if the app is family-ready can request ads tailored for children
                return builder.Build();
            }
        }
        /// <summary>
        /// Preloads the next banner hidden, so ShowBanner can swap it in. An empty Banner id leaves
        /// the current cache and IsReadyBanner unchanged.
        /// </summary>
        void RequestBannerAd() {
            if (string.IsNullOrEmpty(keys.Banner))
                return;
            if (_cachedBannerAd != null) {
                _cachedBannerAd.Destroy();
            }
            IsReadyBanner = false;
            _cachedBannerAd = new BannerView(keys.Banner, AdSize.SmartBanner, AdPosition.Bottom);
            _cachedBannerAd.OnAdLoaded += OnBannerAdLoaded;
            _cachedBannerAd.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) => {
                Debug.Log("AdMob Interstitial load failed\n" + args.Message);
            };
            _cachedBannerAd.LoadAd(GetRequest());
            // Hidden right after LoadAd so the preloaded banner stays invisible until ShowBanner
            // calls Show.
            _cachedBannerAd.Hide();
        }

        void OnBannerAdLoaded(object sender, System.EventArgs e) {
            // Only the cached banner's load makes it ready; a banner already shown may load late.
            if (sender == _cachedBannerAd)
                IsReadyBanner = true;
            // Detaches after the first load so later loads of this view don't fire it again.
            ((BannerView)sender).OnAdLoaded -= OnBannerAdLoaded;
        }
        void RequestInterstitialAd() {
            if (string.IsNullOrEmpty(keys.Interstitial))
                return;
            // A new InterstitialAd is built for each load. The previous one is destroyed first so
            // its native object isn't left behind.
            if (_interstitialAd != null) {
                _interstitialAd.Destroy();
            }
            IsReadyInterstitial = false;
            _interstitialAd = new InterstitialAd(keys.Interstitial);
            _interstitialAd.OnAdClosed += OnInterstitialClosed;
            _interstitialAd.OnAdLoaded += OnInterstitialAdLoaded;
            _interstitialAd.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) => {
                Debug.Log("AdMob Interstitial load failed\n" + args.Message);
            };
            _interstitialAd.LoadAd(GetRequest());
        }

        void RequestRewardedAd() {
            if (string.IsNullOrEmpty(keys.Rewarded))
                return;
            // _rewarded is a shared singleton and is reused, so InitRewardedAd must run before
            // this.
            IsReadyRewarded = false;
            _rewarded.LoadAd(GetRequest(), keys.Rewarded);
        }
        /// <summary>
        /// Handlers go on the singleton once. Running this again would deliver each event twice.
        /// </summary>
        void InitRewardedAd() {
            _rewarded = RewardBasedVideoAd.Instance;
            _rewarded.OnAdClosed += OnRewardedAdClosed;
            _rewarded.OnAdLoaded += OnRewardedAdLoaded;
            _rewarded.OnAdRewarded += OnRewardedVideo;
            _rewarded.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) => {
                Debug.Log("AdMob Rewarded load failed\n" + args.Message);
            };
        }

        void OnRewardedVideo(object o, Reward reward) {
            _rewardedComplete = true;
            _events.OnRewardedComplete();
        }
        void OnRewardedAdLoaded(object sender, System.EventArgs e) {
            IsReadyRewarded = true;
        }
        /// <summary>
        /// Cancel is reported only when no reward arrived. The flag is then cleared for the next
        /// video, and the reload starts before listeners get the close event.
        /// </summary>
        void OnRewardedAdClosed(object o, System.EventArgs eventArgs) {
            if (!_rewardedComplete)
                _events.OnRewardedCanceled();
            _rewardedComplete = false;
            RequestRewardedAd();
            _events.OnRewardedClose();
        }

        void OnInterstitialAdLoaded(object sender, System.EventArgs e) {
            IsReadyInterstitial = true;
        }
        void OnInterstitialClosed(object sender, System.EventArgs eventArgs) {
            RequestInterstitialAd();
            _events.OnInterstitailClose();
        }
        void OnBannerShown(object sender, System.EventArgs eventArgs) {
            _events.OnBannerShown();
        }
        void OnBannerClosed(object sender, System.EventArgs eventArgs) {
            _events.OnBannerHidden();
        }

        public override void Init(IAdNetworkEvents events, bool hasConsent) {
            base.Init(events, hasConsent);
            // _npa must be set before the first GetRequest below.
            _npa = !hasConsent;
            MobileAds.Initialize(keys.App);

            // Must come before RequestRewardedAd, which uses _rewarded.
            InitRewardedAd();
            RequestInterstitialAd();
            RequestBannerAd();
            RequestRewardedAd();
        }
        public void ShowInterstitial() {
            _interstitialAd.Show();
        }
        /// <summary>
        /// Promotes the preloaded banner to shown and starts preloading the next one. Does nothing
        /// while no banner is cached, e.g. when the Banner id is empty.
        /// </summary>
        public void ShowBanner(BannerPosition position) {
            if (_cachedBannerAd != null) {
                if (_bannerAd != null) {
                    _bannerAd.Destroy();
                }
                _bannerAd = _cachedBannerAd;
                _cachedBannerAd = null;
                RequestBannerAd();
                _bannerAd.SetPosition(position == BannerPosition.Top ? GoogleMobileAds.Api.AdPosition.Top : GoogleMobileAds.Api.AdPosition.Bottom);
                _bannerAd.Show();
            }
        }
        public void HideBanner() {
            if (_bannerAd != null) {
                _bannerAd.Destroy();
                _bannerAd = null;
            }
        }
        /// <summary>
        /// If the video isn't loaded, the call is ignored and no rewarded events fire.
        /// </summary>
        public void ShowRewarded() {
            if (_rewarded.IsLoaded())
                _rewarded.Show();
        }
    }
}
