using System.Collections.Generic;
using GameFramework.Ads.Networks;
using GameFramework.Modules;
using UnityEngine;

namespace GameFramework.Ads
{
    /// <summary>
    /// Settings of the ad module; delays and timeouts are in seconds. With no networks the module
    /// uses a dummy network.
    /// </summary>
    [CreateAssetMenu(fileName = "DataAds", menuName = "GameFramework/Ads")]
    public class DataAds : DataModule<GameModuleAds>
    {
        public List<AdsNetwork> Networks = new List<AdsNetwork>();
        public bool IgnorePrivacyDataConsent;

        [Header("Banner")]
        public bool ShowBannerOnStart = true;
        public BannerPosition BannerPosition = BannerPosition.Bottom;
        public bool BannerRepeatEnabled;
        public float BannerRepeatDelay = 30;

        [Header("Interstitial")]
        public bool ShowInterstitialOnStart;
        public bool InterstitialRepeatEnabled;
        public float InterstitialRepeatStartDelay = 60;
        public float InterstitailRepeatDelay = 60;
        public float InterstitialDelayBetweenShows = 30;

        [Header("Rewarded")]
        public int RewardedAward = 1;
        public float RewardedTimeout = 10;
    }
}
