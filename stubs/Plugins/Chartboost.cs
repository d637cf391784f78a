// Stand-in for the Chartboost SDK (ChartboostSDK): no ads are served; after CBExternal.init a cache
// of a location reports cached at once, a show of a cached ad is logged and reports closed (a
// rewarded video reports completed first); with auto-caching on, a shown ad is cached again at once.
using System;
using UnityEngine;

namespace ChartboostSDK {
    public class CBLocation {
        public static readonly CBLocation Default = new CBLocation("Default");

        readonly string _name;

        CBLocation(string name) {
            _name = name;
        }

        public override string ToString() => _name;
    }

    public enum CBImpressionError {
        SessionNotStarted
    }

    public static class CBExternal {
        public static void init() {
            Chartboost.Initialized();
        }
    }

    public static class Chartboost {
        /// <summary>
        /// The stand-in configures no reward amount, so a completed video is worth one reward.
        /// </summary>
        const int RewardAmount = 1;

        static bool _initialized;
        static bool _autoCache;
        static bool _interstitial;
        static bool _rewardedVideo;

        public static event Action<bool> didInitialize;
        public static event Action<CBLocation> didCacheInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation> didCloseInterstitial;
        public static event Action<CBLocation> didCacheRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;
        public static event Action<CBLocation> didCloseRewardedVideo;
        public static event Action<CBLocation> didClickRewardedVideo;

        public static void Create() {
            Debug.Log("[Chartboost] created");
        }

        internal static void Initialized() {
            _initialized = true;
            Debug.Log("[Chartboost] initialized");
            didInitialize?.Invoke(true);
        }

        public static void restrictDataCollection(bool restrict) {
            Debug.Log("[Chartboost] restrict data collection: " + restrict);
        }
        public static void setAutoCacheAds(bool autoCache) {
            _autoCache = autoCache;
        }

        /// <summary>
        /// Caching completes here at once, within the call; the SDK loads the ad over the network
        /// and reports it through the event later.
        /// </summary>
        public static void cacheInterstitial(CBLocation location) {
            if (!_initialized) {
                Debug.Log("[Chartboost] interstitial " + location + " not cached: not initialized");
                didFailToLoadInterstitial?.Invoke(location, CBImpressionError.SessionNotStarted);
                return;
            }
            _interstitial = true;
            Debug.Log("[Chartboost] interstitial " + location + " cached");
            didCacheInterstitial?.Invoke(location);
        }
        public static void cacheRewardedVideo(CBLocation location) {
            if (!_initialized) {
                Debug.Log("[Chartboost] rewarded video " + location + " not cached: not initialized");
                return;
            }
            _rewardedVideo = true;
            Debug.Log("[Chartboost] rewarded video " + location + " cached");
            didCacheRewardedVideo?.Invoke(location);
        }

        /// <summary>
        /// Both checks ignore the location: a single flag per ad kind serves every location here,
        /// while the SDK keeps its cache per location.
        /// </summary>
        public static bool hasInterstitial(CBLocation location) => _interstitial;
        public static bool hasRewardedVideo(CBLocation location) => _rewardedVideo;

        public static void showInterstitial(CBLocation location) {
            if (!_interstitial)
                return;
            _interstitial = false;
            Debug.Log("[Chartboost] interstitial " + location + " shown, closed");
            NextFrame.Run(() => {
                if (_autoCache)
                    cacheInterstitial(location);
                didCloseInterstitial?.Invoke(location);
            });
        }
        public static void showRewardedVideo(CBLocation location) {
            if (!_rewardedVideo)
                return;
            _rewardedVideo = false;
            Debug.Log("[Chartboost] rewarded video " + location + " shown, completed, closed");
            NextFrame.Run(() => {
                didCompleteRewardedVideo?.Invoke(location, RewardAmount);
                if (_autoCache)
                    cacheRewardedVideo(location);
                didCloseRewardedVideo?.Invoke(location);
            });
        }
    }
}
