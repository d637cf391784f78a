/*
 * Base asset for one ad network: Init stores the event sink the module passes in, and subclasses
 * set the readiness flags the module polls.
 */
using UnityEngine;

namespace GameFramework.Ads.Networks
{
    public abstract class AdsNetwork : ScriptableObject
    {
        protected IAdNetworkEvents _events;

        public virtual void Init(IAdNetworkEvents events, bool hasConsent)
        {
            _events = events;
        }

        public virtual bool IsReadyInterstitial { get; protected set; }

        public virtual bool IsReadyBanner { get; protected set; }

        public virtual bool IsReadyRewarded { get; protected set; }

    }
}
