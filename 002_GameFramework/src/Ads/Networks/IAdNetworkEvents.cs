/*
 * Callbacks an ad network raises when rewarded, banner and interstitial ads finish, cancel, close,
 * show or hide. GetHandle exposes an associated Unity GameObject.
 */
using UnityEngine;

namespace GameFramework.Ads.Networks {
    public interface IAdNetworkEvents {
        void OnRewardedComplete();
        void OnRewardedCanceled();
        void OnRewardedClose();
        void OnBannerShown();
        void OnBannerHidden();
        void OnInterstitailClose();
        GameObject GetHandle();
    }
}
