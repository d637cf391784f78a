/*
 * Contract for an ad network that can show and hide banners and report whether a banner is ready.
 */
using GameFramework.Modules;

namespace GameFramework.Ads.Networks {
    public interface IAdBanner {
        void ShowBanner(BannerPosition position);
        void HideBanner();
        bool IsReadyBanner { get; }
    }
}
