/*
 * Contract for an ad network that shows interstitial ads and reports whether one is ready.
 */
namespace GameFramework.Ads.Networks {
    public interface IAdInterstitial {
        void ShowInterstitial();
        bool IsReadyInterstitial { get; }
    }
}
