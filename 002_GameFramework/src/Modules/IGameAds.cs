/*
 * Ads module contract with its enums and delegates. The module shows interstitials and banners and
 * reports rewarded readiness. Rewarded results arrive through a per-call callback with success and
 * value. OnShow and OnClose tell which ad type ran, and OnRewardedState reports readiness changes.
 */
namespace GameFramework.Modules {
    public enum BannerPosition {
        Default,
        Top,
        Bottom
    }

    public enum AdsBannerType {
        Interstitial,
        Rewarded
    }

    public delegate void RewardedAdsCallback(bool     success, int value);
    public delegate void AdsStateCallback(AdsBannerType type);
    public delegate void RewardedChangeState(bool      ready);

    public interface IGameAds : IGameModule, IGlobal {
        event AdsStateCallback    OnShow;
        event AdsStateCallback    OnClose;
        event RewardedChangeState OnRewardedState;

        void ShowInterstitial();
        void ShowBanner(BannerPosition position = BannerPosition.Default);
        void HideBanner();
        void ShowRewarded(RewardedAdsCallback callback);
        bool IsRewardedReady();
    }
}
