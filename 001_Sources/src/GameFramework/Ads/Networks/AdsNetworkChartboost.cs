/*
 * Wraps the Chartboost SDK as an ad network that offers interstitials and rewarded videos at the
 * default location. Init attaches handlers to Chartboost's static events, then creates the SDK,
 * applies consent, turns on auto-caching and caches both ad kinds. Cache callbacks mark an ad kind
 * ready, and close callbacks recheck readiness with the SDK before forwarding the close to
 * _events. Init must run first, since the handlers use _events set by base.Init.
 */
using ChartboostSDK;
using GameFramework.Modules;
using UnityEngine;

namespace GameFramework.Ads.Networks {
    [CreateAssetMenu(fileName = "NetworkChartboost", menuName = "GameFramework/Ads/Networks/Chartboost")]
    public class AdsNetworkChartboost : AdsNetwork, IAdInterstitial, IAdRewarded {

        public override void Init(IAdNetworkEvents events, bool hasConsent) {
            base.Init(events, hasConsent);
            // These events are static, so a second Init call would attach every handler again and
            // deliver each callback twice.
            Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
            Chartboost.didCloseInterstitial += didCloseInterstitial;
            Chartboost.didCacheInterstitial += didCacheInterstitial;
            Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
            Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
            Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
            Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
            Chartboost.didClickRewardedVideo += didClickRewardedVideo;
            Chartboost.didInitialize += didInitialize;

            Chartboost.Create();

            CBExternal.init();
            // Missing consent turns on the restriction, and granted consent turns it off.
            Chartboost.restrictDataCollection(!hasConsent); // gdpr
            Chartboost.setAutoCacheAds(true);
            Chartboost.cacheInterstitial(CBLocation.Default);
            Chartboost.cacheRewardedVideo(CBLocation.Default);
        }
        void didInitialize(bool success) {
            Debug.Log("Chartboost initialize: " + success);
        }
        void didDismissRewardedVideo(CBLocation obj) {
            Debug.Log("#CB DismissRewarded: " + obj);
            // A cancel is reported on every dismiss, whether or not a completion callback came
            // first.
            _events.OnRewardedCanceled();
        }
        void didClickRewardedVideo(CBLocation obj) {
            // A click leaves the video playing; only its close ends the show.
            Debug.Log("#CB ClickRewarded: " + obj);
        }
        void didCloseRewardedVideo(CBLocation obj) {
            Debug.Log("#CB CloseRewarded: " + obj);
            // Readiness is asked of the SDK rather than cleared, since auto-caching may already
            // hold the next video.
            IsReadyRewarded = Chartboost.hasRewardedVideo(CBLocation.Default);
            _events.OnRewardedClose();
        }
        void didCacheRewardedVideo(CBLocation obj) {
            IsReadyRewarded = true;
        }
        void didCacheInterstitial(CBLocation obj) {
            IsReadyInterstitial = true;
        }
        /// <summary>
        /// The amount in arg2 is only logged and is not passed to _events.
        /// </summary>
        void didCompleteRewardedVideo(CBLocation arg1, int arg2) {
            Debug.Log("#CB CompleteRewarded: " + arg1 + " value: " + arg2);
            _events.OnRewardedComplete();
        }
        void didCloseInterstitial(CBLocation obj) {
            IsReadyInterstitial = Chartboost.hasInterstitial(CBLocation.Default);
            _events.OnInterstitailClose();
        }
        void didFailToLoadInterstitial(CBLocation arg1, CBImpressionError arg2) {
            Debug.Log("Chartboosk interstitial load error " + arg2);
        }
        /// <summary>
        /// This shows without checking IsReadyInterstitial.
        /// </summary>
        public void ShowInterstitial() {
            Chartboost.showInterstitial(CBLocation.Default);
        }
        public void ShowRewarded() {
            Chartboost.showRewardedVideo(CBLocation.Default);
        }
    }
}
