using GameFramework.Modules;

namespace GameFramework
{
    /// <summary>
    /// Null-safe invoke for the ad module's delegate events.
    /// </summary>
    public static class GameEventsExtention
    {
        public static void SendEvent(AdsStateCallback handler, AdsBannerType type)
        {
            if (handler != null)
                handler(type);
        }

        public static void SendEvent(RewardedChangeState handler, bool ready)
        {
            if (handler != null)
                handler(ready);
        }
    }
}
