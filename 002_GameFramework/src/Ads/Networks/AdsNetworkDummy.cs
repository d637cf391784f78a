using System;
using System.Collections;
using GameFramework.Common;
using GameFramework.Modules;
using UnityEngine;

namespace GameFramework.Ads.Networks
{
    /// <summary>
    /// Network used in the editor or when none is configured: ready for every kind after Init.
    /// Closing is reported a frame after the show, since the module marks the ad shown only after
    /// the show call returns.
    /// </summary>
    public class AdsNetworkDummy : AdsNetwork, IAdInterstitial, IAdBanner, IAdRewarded
    {
        public override void Init(IAdNetworkEvents events, bool hasConsent)
        {
            base.Init(events, hasConsent);
            IsReadyInterstitial = true;
            IsReadyBanner = true;
            IsReadyRewarded = true;
        }

        public void ShowInterstitial()
        {
            Debug.Log("#Ads: Dummy interstitial");
            NextFrame(() => _events.OnInterstitailClose());
        }

        public void ShowRewarded()
        {
            Debug.Log("#Ads: Dummy rewarded");
            NextFrame(() =>
            {
                _events.OnRewardedComplete();
                _events.OnRewardedClose();
            });
        }

        public void ShowBanner(BannerPosition position)
        {
            Debug.Log("#Ads: Dummy banner " + position);
            _events.OnBannerShown();
        }

        public void HideBanner()
        {
            _events.OnBannerHidden();
        }

        private void NextFrame(Action action)
        {
            _events.GetHandle().GetComponent<HandleCoroutine>().StartCoroutine(After(action));
        }

        private static IEnumerator After(Action action)
        {
            yield return null;
            action();
        }
    }
}
