/*
 * Drives every ad type (banner, interstitial and rewarded) across a list of AdsNetwork assets,
 * using coroutines that run on a global handle object. The constructor reads consent, and Init
 * starts the networks once consent is known or ignored; OnChangeOptions starts them later when
 * consent arrives and turns banners and interstitials off after a purchase. Each ad type has an
 * AdState that moves from Ready to Waiting to Shown and then back, and a coroutine polls the
 * networks in list order, using the first one that reports ready. Networks report back through the
 * IAdNetworkEvents methods (OnInterstitailClose, OnRewardedClose and the others), which move a
 * state on so the waiting coroutine can continue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameFramework.Ads.Networks;
using UnityEngine;
using GameFramework.Modules;
using GameFramework.Common;

namespace GameFramework.Ads
{
    public class GameModuleAds : IGameAds, IGameModule, IGlobal, IAdNetworkEvents
    {
        /// <summary>
        /// Initialized makes Init run at most once, even though both the constructor and
        /// OnChangeOptions can call it.
        /// </summary>
        private class ModuleState
        {
            public bool Initialized;
            public bool Activated;
        }
        
        // Settings
        private DataAds _data;

        // States
        private AdState _interstitail;
        /// <summary>
        /// Banner state follows its own cycle: Waiting, then Shown, then back to Ready. HideBanner
        /// sets it to Closed, and a purchase sets it to Disable.
        /// </summary>
        private AdState _banner;
        /// <summary>
        /// Holds the position that was actually resolved, never Default, so RequestBanner can tell
        /// whether a new request moves the banner.
        /// </summary>
        private BannerPosition _bannerPosition;
        private AdState _rewarded;

        // Process
        private HandleCoroutine _handle;
        /// <summary>
        /// Points at the most recent banner coroutine, which each repeat replaces, so HideBanner
        /// stops the one that is running now.
        /// </summary>
        private IEnumerator _bannerProcess;

        // Save
        private DataOptions _options;

        private ModuleState _state;
        
        public event AdsStateCallback OnShow;
        public event AdsStateCallback OnClose;
        public event RewardedChangeState OnRewardedState;
        
        /// <summary>
        /// Starts as a no-op so completion or cancel events that arrive with no pending request
        /// have nothing to call.
        /// </summary>
        private RewardedAdsCallback _rewardedCallback = (a, b) => { };

        public GameModuleAds()
        {
            _state = new ModuleState() {Activated = false, Initialized = false};

            // Init below reads both _options and _data, so they must be loaded before it can run.
            _options = GameServiceLocator<DataOptions>.Get<DataOptions>();
            
            Debug.Log("Game Module Ads Created");
            
            _handle = HandleBase<HandleCoroutine>.CreateGlobal("Ads");

            _data = GameServiceLocator<DataOptions>.Core.Get<DataAds>();

            GameServiceLocator<DataOptions>.Application.OnChangeOptions += OnChangeOptions;

            // Ads start right away only if consent is already Granted or the settings ignore
            // consent; in every other case they wait for OnChangeOptions.
            if (_options.PrivacyDataConsent == PrivacyDataConsent.Granted ||
                _data.IgnorePrivacyDataConsent)
                Init();
            
            // Unknow becomes Request so WindowAdsConsent.OnAwake knows to show the consent dialog.
            // This runs after the Init check, so a Request value does not start ads.
            if (!_data.IgnorePrivacyDataConsent && _options.PrivacyDataConsent == PrivacyDataConsent.Unknow)
                _options.PrivacyDataConsent = PrivacyDataConsent.Request;
        }

        private void OnChangeOptions(DataOptions dataOptions)
        {
            // Rewarded ads stay enabled after a purchase; only banners and interstitials are
            // switched off.
            if (dataOptions.Purchased)
            {
                HideBanner();
                _interstitail = AdState.Disable;
                _banner = AdState.Disable;
            }
            
            // Denied also initializes, but with hasConsent set to false, so networks still serve
            // ads without personalization.
            if (dataOptions.PrivacyDataConsent == PrivacyDataConsent.Granted || dataOptions.PrivacyDataConsent == PrivacyDataConsent.Denied)
            {
                Init();
            }
        }

        private void Init()
        {
            if (_state.Initialized)
                return;
            
            Debug.Log("Game Module Ads Initialize");
            
            // In the editor, or when no networks are configured, the list is replaced by a single
            // dummy network so the coroutines below have something to poll.
            if (Application.isEditor || _data.Networks.Count == 0)
            {
                var network = ScriptableObject.CreateInstance<AdsNetworkDummy>();
                _data.Networks = new List<AdsNetwork>() { network };
            }
            
            foreach (var network in _data.Networks)
            {
                Debug.Log(network.GetType().Name);
                // Each network is initialized in its own try block, so one network that throws
                // does not stop the rest from starting.
                try
                {
                    network.Init(this, _options.PrivacyDataConsent == PrivacyDataConsent.Granted);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            _interstitail = _options.Purchased ? AdState.Disable : AdState.Ready;
            _banner = _options.Purchased ? AdState.Disable : AdState.Ready;
            _rewarded = AdState.Ready;

            // With repeat turned off but ShowInterstitialOnStart turned on, the repeat coroutine's
            // do-while runs exactly once, giving a single interstitial after the start delay.
            if (_data.InterstitialRepeatEnabled || _data.ShowInterstitialOnStart)
                _handle.StartCoroutine(InterstitialRepeatProcess());

            if (_data.ShowBannerOnStart)
                ShowBanner();

            _handle.StartCoroutine(RewardedReadyProcess());

            // The flag is set only at the end, so an exception in the code above would let a later
            // call run Init again.
            _state.Initialized = true;
        }

        public GameObject GetHandle()
        {
            return _handle.gameObject;
        }

        #region IGameAds

        public Type ServiceInterface => typeof(IGameAds);

        #endregion

        #region ADS

        public void ShowBanner(BannerPosition position = BannerPosition.Default)
        {
            RequestBanner(position);
        }

        /// <summary>
        /// A shown or waiting banner at the same position is left alone; a new position hides the
        /// old one first.
        /// </summary>
        private void RequestBanner(BannerPosition position)
        {
            if (_banner == AdState.Disable)
                return;

            // Default resolves to the configured position before comparing it with
            // _bannerPosition. For example, Default with a configured Top counts as the same
            // position as an existing Top banner.
            if (position == BannerPosition.Default)
                position = _data.BannerPosition;
            
            Debug.Log("#Ads: Request banner");

            if (_banner == AdState.Shown || _banner == AdState.Waiting)
            {
                if (position != _bannerPosition)
                    HideBanner();
                else
                    return;
            }

            _handle.StartCoroutine(_bannerProcess = BannerProcess(position));
        }

        public void HideBanner()
        {
            Debug.Log("#Ads: Banner process STOP");
            // Stopping the coroutine and then setting Closed lets the next RequestBanner start
            // fresh. HideBanner is sent to every banner network, not only the one that showed the
            // banner.
            if (_bannerProcess != null)
                _handle.StopCoroutine(_bannerProcess);
            _banner = AdState.Closed;

            foreach (var network in _data.Networks)
            {
                if (network is IAdBanner)
                {
                    (network as IAdBanner).HideBanner();
                }
            }
        }

        private IEnumerator BannerProcess(BannerPosition position)
        {
            Debug.Log("#Ads: Banner process START");
            _bannerPosition = position;

            _banner = AdState.Waiting;

            IAdBanner ad = null;

            var availableLog = true;
            
            // Keeps polling every 0.5 s with no timeout. Only the first "not available" message is
            // logged, so the log is not flooded while waiting.
            do
            {
                foreach (var network in _data.Networks)
                {
                    if (network is IAdBanner)
                    {
                        ad = (network as IAdBanner);
                        if (ad.IsReadyBanner)
                        {
                            break;
                        }
                        else
                        {
                            ad = null;
                        }
                    }
                }

                if (ad == null)
                {
                    if (availableLog)
                    {
                        Debug.Log($"#Ads: Banner process ADS NOT AVAILABLE, waiting...");
                        availableLog = false;
                    }
                    
                    yield return new WaitForSeconds(0.5f);
                }

            } while (ad == null);

            // A purchase that arrives during the wait turns banners off, so the banner is not
            // shown.
            if (_banner == AdState.Disable)
                yield break;

            Debug.Log($"#Ads: Banner process SHOW ({ad.GetType().Name})");
            ad.ShowBanner(position);

            _banner = AdState.Shown;
            
            // Without repeat, the state goes back to Ready as soon as the banner shows, so a later
            // ShowBanner, even at the same position, runs the whole process again.
            if (!_data.BannerRepeatEnabled)
            {
                _banner = AdState.Ready;
                Debug.Log("#Ads: Banner process SUCCESS");
                yield break;
            }

            yield return new WaitForSeconds(_data.BannerRepeatDelay);


            _banner = AdState.Ready;
            Debug.Log("#Ads: Banner process SUCCESS");

            // Each repeat starts a fresh coroutine and stores it in _bannerProcess; the one that
            // is finishing here just ends.
            _handle.StartCoroutine(_bannerProcess = BannerProcess(position));
        }

        public void OnBannerShown()
        {
        }

        public void OnBannerHidden()
        {
        }

        public void ShowInterstitial()
        {
            RequestInterstitial();
        }

        public void OnInterstitailClose()
        {
            // Does not overwrite Disable, so a purchase made while an interstitial is showing
            // stays in force.
            if (_interstitail == AdState.Disable)
                return;

            _interstitail = AdState.Closed;
        }

        public void RequestInterstitial(float timeout = 10)
        {
            Debug.Log("#Ads: Request Interstitial");

            // Requests made while an interstitial is waiting, showing or in its cooldown are
            // dropped, not queued.
            if (_interstitail != AdState.Ready)
            {
                Debug.Log("#Ads: Request Interstitial BREAK (not ready)");
                return;
            }

            _handle.StartCoroutine(InterstitialProcess(timeout));
        }

        private IEnumerator InterstitialProcess(float timeout)
        {
            Debug.Log("#Ads: Interstitial process START");

            _interstitail = AdState.Waiting;

            IAdInterstitial ad = null;

            var availableLog = true;
            // The deadline uses unscaled time, so pausing through timeScale does not stretch it.
            // For example, a timeout of 10 starting at time 100 gives a deadline of 110.1; if no
            // network is ready by then, the state returns to Ready and nothing is shown.
            float timeOut = Time.unscaledTime + timeout + 0.1f;
            
            do
            {
                foreach (var network in _data.Networks)
                {
                    if (network is IAdInterstitial)
                    {
                        ad = (network as IAdInterstitial);
                        if (ad.IsReadyInterstitial)
                        {
                            break;
                        }
                        else
                        {
                            ad = null;
                        }
                    }
                }

                if (ad == null)
                {
                    if (availableLog)
                    {
                        Debug.Log($"#Ads: Interstitial process ADS NOT AVAILABLE, waiting...");
                        availableLog = false;
                    }
                    
                    yield return new WaitForSeconds(0.5f);
                }
                
                if(Time.unscaledTime > timeOut)
                {
                    _interstitail = AdState.Ready;
                    Debug.Log("#Ads: Interstitial process BREAK");
                    yield break;
                }
                
            } while (ad == null);

            if (_interstitail == AdState.Disable)
                yield break;

            Debug.Log($"#Ads: Interstitial process SHOW ({ad.GetType().Name})");
            ad.ShowInterstitial();

            _interstitail = AdState.Shown;
            GameEventsExtention.SendEvent(OnShow, AdsBannerType.Interstitial);

            // Waits frame by frame until a network calls OnInterstitailClose and moves the state
            // to Closed.
            while (_interstitail != AdState.Closed)
                yield return null;
            
            GameEventsExtention.SendEvent(OnClose, AdsBannerType.Interstitial);
            
            Debug.Log("#Ads: Interstitial process WAIT DELAY");
            // While this cooldown runs, the state stays Closed, so RequestInterstitial and the
            // repeat loop both hold off.
            yield return new WaitForSeconds(_data.InterstitialDelayBetweenShows);

            // A purchase made during the delay keeps interstitials off.
            if (_interstitail == AdState.Disable)
                yield break;

            _interstitail = AdState.Ready;
            Debug.Log("#Ads: Interstitial process SUCCESS");
        }

        private IEnumerator InterstitialRepeatProcess()
        {
            Debug.Log("#Ads: Start interstitial REPEAT process");
            yield return new WaitForSeconds(_data.InterstitialRepeatStartDelay);

            do
            {
                // Checks once a second, so the repeat never starts a request while an interstitial
                // is still waiting, showing or cooling down.
                while (_interstitail != AdState.Ready)
                    yield return new WaitForSeconds(1);

                Debug.Log("#Ads: REPEAT interstitial request");
                RequestInterstitial();

                // The repeat delay is counted from the request, not from when the ad closes; the
                // loop condition is read again on every pass.
                yield return new WaitForSeconds(_data.InterstitailRepeatDelay);

            } while (_data.InterstitialRepeatEnabled);
        }

        public void OnRewardedComplete()
        {
            Debug.Log("#Ads: Rewarded complete");
            // The award amount comes from settings, not from the network; canceling reports false
            // with 0.
            _rewardedCallback(true, _data.RewardedAward);
        }

        public void OnRewardedCanceled()
        {
            Debug.Log("#Ads: Rewarded canceled");
            _rewardedCallback(false, 0);
        }

        public void OnRewardedClose()
        {
            // Clearing the callback on close means each ShowRewarded callback receives at most the
            // events that come before the close.
            _rewardedCallback = (a, b) => { };
            Debug.Log("#Ads: Rewarded closed");
            if (_rewarded == AdState.Disable)
                return;

            _rewarded = AdState.Closed;
        }

        public void ShowRewarded(RewardedAdsCallback callback)
        {
            Debug.Log("#Ads: Request Rewarded Video");

            // The callback is stored before the readiness check, so even a request that is refused
            // replaces the previous callback.
            _rewardedCallback = callback;
            
            if (_rewarded != AdState.Ready)
            {
                Debug.Log("#Ads: Request Rewarded Video BREAK (not ready)");
                return;
            }

            _handle.StartCoroutine(RewardedProcess(_data.RewardedTimeout));
        }

        public bool IsRewardedReady()
        {
            foreach (var network in _data.Networks)
            {
                if (network is IAdRewarded)
                {
                    // Returns on the first rewarded network that reports ready, but returns true
                    // only when no rewarded ad is already in progress.
                    if (network.IsReadyRewarded)
                        return _rewarded == AdState.Ready;
                }
            }

            return false;
        }
        
        private IEnumerator RewardedProcess(float timeout)
        {
            Debug.Log("#Ads: Rewarded process START");

            _rewarded = AdState.Waiting;

            IAdRewarded ad = null;

            float timeOut = Time.unscaledTime + timeout + 0.1f;
            var availableLog = true;
            
            do
            {
                foreach (var network in _data.Networks)
                {
                    if (network is IAdRewarded)
                    {
                        ad = (network as IAdRewarded);
                        if (ad.IsReadyRewarded)
                        {
                            break;
                        }
                        else
                        {
                            ad = null;
                        }
                    }
                }

                if (ad == null)
                {
                    if (availableLog)
                    {
                        Debug.Log($"#Ads: Rewarded process ADS NOT AVAILABLE, waiting...");
                        availableLog = false;
                    }
                    
                    yield return new WaitForSeconds(0.5f);
                }
                
                if (Time.unscaledTime > timeOut)
                {
                    _rewarded = AdState.Ready;
                    Debug.Log("#Ads: Rewarded process BREAK");
                    yield break;
                }
                
            } while (ad == null);


            Debug.Log($"#Ads: Rewarded process SHOW ({ad.GetType().Name})");

            // Shown is set before ShowRewarded is called, so a network that calls OnRewardedClose
            // synchronously from inside it still leaves the state at Closed for the loop below.
            _rewarded = AdState.Shown;
            ad.ShowRewarded();

            GameEventsExtention.SendEvent(OnShow, AdsBannerType.Rewarded);

            while (_rewarded != AdState.Closed) yield return null;
            // Going straight back to Ready, with no delay, means rewarded ads have no cooldown,
            // unlike interstitials.
            _rewarded = AdState.Ready;

            Debug.Log("#Ads: Rewarded process SUCCESS");

            GameEventsExtention.SendEvent(OnClose, AdsBannerType.Rewarded);
            
            _handle.StopCoroutine("RewardedReadyProcess");        		
            // Restarts the readiness watcher, which first reports false and then reports true once
            // a rewarded network is ready again.
            _handle.StartCoroutine(RewardedReadyProcess());
        }

        /// <summary>
        /// Polls every 0.5 s until any rewarded network is ready, sends a single true through
        /// OnRewardedState, and then ends.
        /// </summary>
        private IEnumerator RewardedReadyProcess()
        {
            DelegateExtension.FireUnique(OnRewardedState, false);
            do
            {
                foreach (var network in _data.Networks)
                {
                    if (network is IAdRewarded)
                    {
                        if (network.IsReadyRewarded)
                        {
                            GameEventsExtention.SendEvent(OnRewardedState, true);
                            yield break;
                        }
                    }
                }
            
                yield return new WaitForSeconds(0.5f);
            } while (true);
        }

        private enum AdState
        {
            Disable,        // State only
            Ready,          // Prepared for show
            Waiting,        // Ad waiting loaded
            Shown,          // Ad showing, waiting close
            Closed          // Ad closed
        }

        #endregion
    }
}
