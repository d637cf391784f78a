// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): no ads are served; a load of a
// non-empty ad unit id reports loaded at once, a show of a loaded ad is logged and reports closed
// (rewarded first for a rewarded video), and the ad must be loaded again before the next show.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api {
    public static class MobileAds {
        public static void Initialize(string appId) {
            Debug.Log("[Admob] initialize " + appId);
        }
    }

    public class AdRequest {
        readonly string _description;

        AdRequest(string description) {
            _description = description;
        }

        public override string ToString() => _description;

        public class Builder {
            readonly List<string> _parts = new List<string>();

            public Builder AddExtra(string key, string value) {
                _parts.Add(key + "=" + value);
                return this;
            }
            public Builder AddTestDevice(string deviceId) {
                _parts.Add("test device " + deviceId);
                return this;
            }
            public Builder TagForChildDirectedTreatment(bool tag) {
                _parts.Add("child-directed=" + tag);
                return this;
            }
            public AdRequest Build() => new AdRequest(string.Join(", ", _parts));
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs {
        public string Message { get; set; }
    }

    public class Reward : EventArgs {
    }

    public class AdSize {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition {
        Top,
        Bottom
    }

    /// <summary>
    /// The load every ad kind shares: a non-empty id loads at once, an empty one fails.
    /// </summary>
    static class AdLoader {
        public static bool Load(object ad, string kind, string id, AdRequest request,
                EventHandler<EventArgs> loaded, EventHandler<AdFailedToLoadEventArgs> failed) {
            // The load finishes inside LoadAd, raising OnAdLoaded before LoadAd returns; the SDK
            // loads over the network and raises its events later.
            if (string.IsNullOrEmpty(id)) {
                Debug.Log("[Admob] " + kind + " load failed: no ad unit id");
                failed?.Invoke(ad, new AdFailedToLoadEventArgs { Message = "No ad unit id" });
                return false;
            }
            string details = request.ToString();
            Debug.Log("[Admob] " + kind + " " + id + " loaded" + (details.Length > 0 ? " (" + details + ")" : ""));
            loaded?.Invoke(ad, EventArgs.Empty);
            return true;
        }
    }

    public class BannerView {
        readonly string _id;
        AdPosition _position;
        bool _loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// The ad size is ignored in this stub.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) {
            _id = adUnitId;
            _position = position;
        }

        public void LoadAd(AdRequest request) {
            _loaded = AdLoader.Load(this, "banner", _id, request, OnAdLoaded, OnAdFailedToLoad);
        }
        public void SetPosition(AdPosition position) {
            _position = position;
        }
        public void Show() {
            if (_loaded)
                Debug.Log("[Admob] banner " + _id + " shown at " + _position);
        }
        /// <summary>
        /// Hide does nothing in this stub, so a shown banner stays shown, while the SDK hides the
        /// banner view.
        /// </summary>
        public void Hide() {
        }
        public void Destroy() {
            _loaded = false;
        }
    }

    public class InterstitialAd {
        readonly string _id;
        bool _loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public InterstitialAd(string adUnitId) {
            _id = adUnitId;
        }

        public void LoadAd(AdRequest request) {
            _loaded = AdLoader.Load(this, "interstitial", _id, request, OnAdLoaded, OnAdFailedToLoad);
        }
        public void Show() {
            if (!_loaded)
                return;
            _loaded = false;
            Debug.Log("[Admob] interstitial " + _id + " shown, closed");
            NextFrame.Run(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }
        public void Destroy() {
            _loaded = false;
        }
    }

    public class RewardBasedVideoAd {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        string _id;
        bool _loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        RewardBasedVideoAd() {
        }

        public void LoadAd(AdRequest request, string adUnitId) {
            _id = adUnitId;
            _loaded = AdLoader.Load(this, "rewarded video", _id, request, OnAdLoaded, OnAdFailedToLoad);
        }
        public bool IsLoaded() => _loaded;
        public void Show() {
            if (!_loaded)
                return;
            _loaded = false;
            Debug.Log("[Admob] rewarded video " + _id + " shown, rewarded, closed");
            NextFrame.Run(() => {
                OnAdRewarded?.Invoke(this, new Reward());
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
