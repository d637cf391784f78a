/*
 * Contract for an ad network that shows rewarded ads and reports whether one is ready.
 */
namespace GameFramework.Ads.Networks {
    public interface IAdRewarded {
        void ShowRewarded();
        bool IsReadyRewarded { get; }
    }
}
