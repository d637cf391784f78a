/*
 * Drives the framework's run-time services through a started GameScene and checks them by their
 * events, saved data and captured log text. Scene starts each test's scene with input off unless
 * the configure callback turns it back on, and its newSaves flag picks fresh saves or the ones the
 * last scene left, which the relaunch tests read after Host.Quit or Host.Pause. Logged captures
 * everything written to the console while an action runs, so tests can assert on what the networks
 * and sounds log. The ads tests build their DataAds empty, with a LateNetwork added, or from the
 * game's DataAds resource.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameFramework;
using GameFramework.Ads;
using GameFramework.Ads.Networks;
using GameFramework.Common;
using GameFramework.Core;
using GameFramework.Data;
using GameFramework.Modules;
using GameFramework.Processing;
using GameFramework.Store;
using GameFramework.UI;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The framework's run-time jobs (ads, the store button, input, launch tracking) and the rules
    /// they rest on, through a plain GameScene.
    /// </summary>
    public class FrameworkTests
    {
        // ---- helpers -------------------------------------------------------------------------

        internal static GameScene Scene(Action<GameScene> configure = null, bool newSaves = true) =>
            TestScene.Start<GameScene>(s =>
            {
                // Input is off by default; configure runs after this line, so a test can still
                // choose Mode3D or Mode2D.
                s.inputMode = GameInput.InputMode.Disable;
                configure?.Invoke(s);
            }, newSaves);

        internal static DataOptions Options => GameServiceLocator.Options;

        internal static string Logged(Action act)
        {
            var console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            // The console writer is restored in finally, so a throwing action does not leave later
            // output going into this log.
            try { act(); }
            finally { Console.SetOut(console); }
            return log.ToString();
        }

        static DataAds NewAds(bool ignoreConsent = true)
        {
            var data = ScriptableObject.CreateInstance<DataAds>();
            // Consent is ignored by default so the module starts without waiting for a
            // PrivacyDataConsent answer.
            data.IgnorePrivacyDataConsent = ignoreConsent;
            return data;
        }

        static DataAds GameAds()
        {
            // The game's own ads data, whose networks log as Admob, Chartboost and UnityAds in the
            // tests below; consent is switched off here too.
            var data = (DataAds) Resources.Load<ScriptableObject>("DataAds");
            data.IgnorePrivacyDataConsent = true;
            return data;
        }

        static IGameAds StartAds(DataAds data, bool newSaves = true)
        {
            // The data is added before the scene starts so the ads module is built from it.
            Scene(s => s.dataModules.Add(data), newSaves);
            return GameServiceLocator.Ads;
        }

        /// <summary>A network whose interstitial and banner the test makes ready.</summary>
        class LateNetwork : AdsNetworkDummy
        {
            /// <summary>
            /// One flag drives both readiness checks, so a test can make the network ready at a
            /// chosen moment.
            /// </summary>
            public bool Ready;
            public override bool IsReadyInterstitial => Ready;
            public override bool IsReadyBanner => Ready;
        }

        // ---- 14. Ads module ------------------------------------------------------------------

        [Fact]
        public void Ads_AdmobServesInterstitialBannerAndRewardedWithAward()
        {
            var ads = StartAds(GameAds());
            var shown = new List<AdsBannerType>();
            var closed = new List<AdsBannerType>();
            var ready = new List<bool>();
            ads.OnShow += shown.Add;
            ads.OnClose += closed.Add;
            ads.OnRewardedState += ready.Add;
            int award = -1;

            var log = Logged(() =>
            {
                ads.ShowInterstitial();
                Host.Run(0.1f);
                ads.ShowBanner(BannerPosition.Top);
                Host.Frame();
                ads.ShowRewarded((ok, value) => award = ok ? value : 0);
                Host.Run(0.1f);
            });

            // The banner raises neither OnShow nor OnClose: only the interstitial and the rewarded
            // video appear, each closed after showing.
            var kinds = new[] {AdsBannerType.Interstitial, AdsBannerType.Rewarded};
            Assert.Equal(kinds, shown);
            Assert.Equal(kinds, closed);
            // The callback stores the value only when ok is true, so 1 means a completed video
            // with a reward of 1; -1 would mean it was never called.
            Assert.Equal(1, award);
            Assert.Equal(new[] {false, true}, ready); // not ready while the next video loads, then ready
            Assert.Contains("[Admob] interstitial admob-interstitial-id shown", log);
            Assert.Contains("[Admob] banner admob-banner-id shown at Top", log);
            Assert.Contains("[Admob] rewarded video admob-rewarded-id shown", log);
        }

        [Fact]
        public void Ads_ChartboostAndUnityServeWhenListedFirst()
        {
            var data = GameAds();
            // Reversing the list changes which network is the first to serve each kind of ad.
            data.Networks = new List<AdsNetwork> {data.Networks[2], data.Networks[1], data.Networks[0]};
            var ads = StartAds(data);
            int award = -1;

            var log = Logged(() =>
            {
                ads.ShowInterstitial(); // Unity has no interstitial: Chartboost's
                ads.ShowRewarded((ok, value) => award = ok ? value : 0);
                Host.Run(0.1f);
            });

            Assert.Equal(1, award);
            Assert.Contains("[Chartboost] interstitial Default shown", log);
            Assert.Contains("[UnityAds] rewardedVideo shown", log);
        }

        [Fact]
        public void Ads_Consent_IgnoreStartsAtOnce_UnknownAsks_AnswerStartsModule_SavedGrantStartsNextLaunch()
        {
            var ignoring = StartAds(NewAds(ignoreConsent: true));
            // With consent ignored the module starts at once and never asks, so the stored answer
            // stays Unknow.
            Assert.Equal(PrivacyDataConsent.Unknow, Options.PrivacyDataConsent);
            Assert.True(ignoring.IsRewardedReady());

            foreach (var answer in new[] {PrivacyDataConsent.Granted, PrivacyDataConsent.Denied})
            {
                var ads = StartAds(NewAds(ignoreConsent: false));
                // Without ignoring, the module sets the option to Request and waits; either
                // answer, once a frame passes, starts it.
                Assert.Equal(PrivacyDataConsent.Request, Options.PrivacyDataConsent);
                Assert.False(ads.IsRewardedReady());

                Options.PrivacyDataConsent = answer;
                Host.Frame();
                Assert.True(ads.IsRewardedReady());

                // A saved grant starts the next scene's module at once; a saved denial waits for
                // the next options change, as the module's constructor says.
                Host.Quit();
                var next = StartAds(NewAds(ignoreConsent: false), newSaves: false);
                Assert.Equal(answer, Options.PrivacyDataConsent);
                Assert.Equal(answer == PrivacyDataConsent.Granted, next.IsRewardedReady());
            }
        }

        [Fact]
        public void Ads_InterstitialTimesOutWithoutNetwork_ThenWaitsDelayBetweenShows()
        {
            // LateNetwork starts unready, so the first interstitial request has nothing to show
            // until it times out.
            var network = ScriptableObject.CreateInstance<LateNetwork>();
            var data = NewAds();
            data.Networks.Add(network);
            data.InterstitialDelayBetweenShows = 5;
            var ads = StartAds(data);
            var shown = new List<AdsBannerType>();
            ads.OnShow += shown.Add;

            ads.ShowInterstitial();
            Host.Run(11); // past the 10 s timeout
            network.Ready = true;
            Host.Run(1);
            Assert.Empty(shown); // the request gave up; a late network shows nothing

            // Taking this request as time T: the one at T + 1 falls inside the 5 s delay and is
            // dropped, while the one at T + 6 is past it and shows.
            ads.ShowInterstitial();
            Host.Run(1);
            ads.ShowInterstitial(); // inside the delay: dropped
            Host.Run(1);
            Assert.Single(shown);

            Host.Run(4);
            ads.ShowInterstitial();
            Host.Run(1);
            Assert.Equal(2, shown.Count);
        }

        [Fact]
        public void Ads_BannerHiddenWhileWaitingForANetwork_IsNotShownWhenOneGetsReady()
        {
            var network = ScriptableObject.CreateInstance<LateNetwork>();
            var data = NewAds();
            data.Networks.Add(network);
            // No start-up banner, so the only banner request is the explicit ShowBanner.
            data.ShowBannerOnStart = false;
            var ads = StartAds(data);

            var log = Logged(() =>
            {
                ads.ShowBanner();
                Host.Run(1);
                ads.HideBanner();
                network.Ready = true;
                Host.Run(1);
            });

            // The not-available line is logged while the network is unready, and no Dummy banner
            // line follows because HideBanner came before the network was ready.
            Assert.Contains("Banner process ADS NOT AVAILABLE", log);
            Assert.DoesNotContain("Dummy banner", log);
        }

        [Fact]
        public void Ads_PurchaseTurnsOffBannersAndInterstitialsButNotRewarded_AlsoDuringTheDelay()
        {
            var ads = StartAds(NewAds());
            var shown = new List<AdsBannerType>();
            ads.OnShow += shown.Add;
            int award = -1;

            // One interstitial is shown and closed before the purchase, so it is the first entry
            // in shown.
            ads.ShowInterstitial();
            Host.Run(1); // shown and closed: the delay between shows runs
            Billing.BillingService.PayNextPurchaseForTest();
            GameServiceLocator.Store.Purchase("pack");
            Host.Run(30); // past the delay
            var log = Logged(() =>
            {
                ads.ShowBanner();
                ads.ShowInterstitial();
                ads.ShowRewarded((ok, value) => award = ok ? value : 0);
                Host.Run(0.5f);
            });

            Assert.True(Options.Purchased);
            // After the purchase only the rewarded video adds an entry: the second interstitial
            // and the banner are not shown.
            Assert.Equal(new[] {AdsBannerType.Interstitial, AdsBannerType.Rewarded}, shown);
            Assert.Equal(1, award);
            Assert.DoesNotContain("Dummy banner", log);
        }

        // ---- 15. Store button ----------------------------------------------------------------

        [Fact]
        public void StoreButton_PurchasesUnpaidThenPaid_AndRestores()
        {
            Scene(s =>
            {
                // A fresh config holding one product, pack, worth 20.
                s.config = ScriptableObject.CreateInstance<AppConfig>();
                s.config.Products.Add(new StoreProduct {name = "pack", value = 20});
            });
            var store = GameServiceLocator.Store;
            var failed = new List<bool>();
            var completed = new List<StoreProduct>();
            bool restored = false;
            store.OnPurchaseFailed += (product, reason) => failed.Add(reason.canceled);
            store.OnPurchaseComplete += completed.Add;
            store.OnRestoreComplete += () => restored = true;
            var button = new GameObject("buy").AddComponent<StoreButton>();
            button.Product = "pack";

            button.OnPointerClick(null);
            Host.Frame(); // the store answers on its own screen, a frame later
            // Without PayNextPurchaseForTest the click fails with a reason that is not a cancel;
            // nothing completes and Purchased stays false.
            Assert.Equal(new[] {false}, failed);
            Assert.Empty(completed);
            Assert.False(Options.Purchased);

            Billing.BillingService.PayNextPurchaseForTest();
            button.OnPointerClick(null);
            Host.Frame();
            Assert.Equal(20, Assert.Single(completed).value);
            Assert.True(Options.Purchased);

            button.ButtonType = StoreButton.StoreButtonType.Restore;
            button.OnPointerClick(null);
            Host.Frame();
            Assert.True(restored);
            // Restoring raises OnRestoreComplete and completes pack a second time.
            Assert.Equal(2, completed.Count(p => p.name == "pack"));
        }

        // ---- 16. Input module ----------------------------------------------------------------

        static List<string> RecordInput()
        {
            // Each pointer event becomes text of its kind, the pointer Id and the hit transform's
            // name, or - when nothing is hit, so a whole gesture compares as one list.
            var events = new List<string>();
            var input = GameServiceLocator.Get<IModuleInput>();
            string Hit(DataInputHit h) => h.Id + " " + (h.Transform == null ? "-" : h.Transform.name);
            input.OnPointDown += h => events.Add("down " + Hit(h));
            input.OnPointMove += h => events.Add("move " + Hit(h));
            input.OnPointUp += h => events.Add("up " + Hit(h));
            return events;
        }

        static Camera MainCamera(Vector3 position)
        {
            // The MainCamera tag is what Camera.main looks for.
            var go = new GameObject("camera") {tag = "MainCamera"};
            go.transform.position = position;
            return go.AddComponent<Camera>();
        }

        /// <summary>
        /// As the asserts show, this point hits the object straight ahead of each test's camera,
        /// while Vector3.zero hits nothing.
        /// </summary>
        static readonly Vector3 Center = new Vector3(540, 960);

        [Fact]
        public void Input3D_MouseDownMoveUp_ReportWhatWasHit()
        {
            Scene(s =>
            {
                s.inputMode = GameInput.InputMode.Mode3D;
                MainCamera(Vector3.zero);
                // The box sits 10 units ahead of the camera along z.
                new GameObject("box").AddComponent<BoxCollider>().transform.position = new Vector3(0, 0, 10);
            });
            var events = RecordInput();

            Input.SetMousePosition(Center);
            Input.SetMouseButton(0, true);
            Host.Frame();
            Input.SetMousePosition(Vector3.zero);
            Host.Frame();
            Input.SetMouseButton(0, false);
            Host.Frame();

            // The mouse reports Id -1; the pressed frame gives both down and move on the box, the
            // frame at Vector3.zero a move with no hit, and the release an up with no hit.
            Assert.Equal(new[] {"down -1 box", "move -1 box", "move -1 -", "up -1 -"}, events);
        }

        [Fact]
        public void Input2D_TouchBeganMovedEnded_ReportWhatWasHit()
        {
            Scene(s =>
            {
                s.inputMode = GameInput.InputMode.Mode2D;
                MainCamera(new Vector3(0, 0, -10)).orthographic = true;
                new GameObject("tile").AddComponent<BoxCollider2D>();
            });
            var events = RecordInput();

            foreach (var (phase, at) in new[] {(TouchPhase.Began, Center), (TouchPhase.Moved, Center), (TouchPhase.Ended, Vector3.zero)})
            {
                Input.SetTouches(new Touch {fingerId = 2, position = at, phase = phase});
                Host.Frame();
            }

            // The fingerId becomes the Id, and each phase gives one event: Began down, Moved move,
            // Ended up, the last at Vector3.zero with no hit.
            Assert.Equal(new[] {"down 2 tile", "move 2 tile", "up 2 -"}, events);
        }

        // ---- 18. Launch tracking -------------------------------------------------------------

        [Fact]
        public void Launches_CountedFocusMeasured_SavedOnQuit_ReadByNextScene()
        {
            Scene();
            var first = GameServiceLocator.Get<DataLaunches>();
            // A first launch with fresh saves counts one launch on one consecutive day and marks
            // it a new day.
            Assert.Equal((1, 1, true), (first.Launches, first.ConsecutiveDays, first.NewDay));

            first.ClosingTime = DateTime.Now.AddMinutes(-2);
            // With ClosingTime set two minutes back, regaining focus measures about 120 s away.
            Host.Focus(true);
            Assert.InRange(first.SecondsFromLastFocus, 119, 130);

            Host.Quit();
            Scene(newSaves: false);
            var next = GameServiceLocator.Get<DataLaunches>();
            // The relaunch adds a launch but, on the same day, neither adds a consecutive day nor
            // marks a new day.
            Assert.Equal((2, 1, false), (next.Launches, next.ConsecutiveDays, next.NewDay));
            Assert.InRange(next.SecondsFromLastFocus, 0, 5); // measured from the quit
        }

        /// <summary>
        /// Writes a DataLaunches save into a new save folder, with 4 launches, a closing time an
        /// hour ago and the given deadline and day count as file times, then starts a scene that
        /// keeps saves so it reads that file.
        /// </summary>
        static DataLaunches Relaunch(DateTime nextConsecutiveDay, int days)
        {
            var folder = TestScene.NewSaveFolder();
            File.WriteAllText(Path.Combine(folder, "DataLaunches.json"),
                $"{{\"Launches\":4,\"ClosingTime\":{{\"value\":{DateTime.Now.AddHours(-1).ToFileTime()}}}," +
                $"\"NextConsecutiveDay\":{{\"value\":{nextConsecutiveDay.ToFileTime()}}},\"ConsecutiveDays\":{days}}}");
            Scene(newSaves: false);
            return GameServiceLocator.Get<DataLaunches>();
        }

        [Fact]
        public void Launches_ConsecutiveDays_GrowNextDay_ResetAfterGap_HoldWithinDay()
        {
            var now = DateTime.Now;

            // The day the last new-day launch opened ended an hour ago (24 h window).
            var nextDay = Relaunch(now.AddHours(-1), 3);
            Assert.Equal((5, 4, true), (nextDay.Launches, nextDay.ConsecutiveDays, nextDay.NewDay));
            Assert.True((DateTime) nextDay.NextConsecutiveDay > now.AddHours(23));

            // A deadline two days gone is past the 24 h window, so the count starts again at 1.
            var afterGap = Relaunch(now.AddDays(-2), 3);
            Assert.Equal((1, true), (afterGap.ConsecutiveDays, afterGap.NewDay));

            // A deadline still 5 h ahead means the last new day has not ended: the count stays 3
            // and this launch is no new day.
            var sameDay = Relaunch(now.AddHours(5), 3);
            Assert.Equal((3, false), (sameDay.ConsecutiveDays, sameDay.NewDay));
        }

        // ---- rules under the jobs ------------------------------------------------------------

        [Fact]
        public void Options_WritesRaiseOnChangeOptionsOncePerEndTick()
        {
            Scene();
            int changes = 0;
            GameServiceLocator.Application.OnChangeOptions += _ => changes++;

            // This frame settles any change from the scene start, so only the two writes below are
            // counted.
            Host.Frame();
            Options.SoundMute = true;
            Options.Vibration = false;
            Host.Frame();
            Host.Frame();

            // Both writes land in one frame and raise a single OnChangeOptions; the third frame,
            // with no writes, raises none.
            Assert.Equal(1, changes);
        }

        [Fact]
        public void Sessions_SavedOnPauseAfterPrepareSaving_LoadedByNextScene()
        {
            Scene();
            // The handler runs before the pause saves, so its MusicMute write is in the data the
            // next scene loads.
            GameServiceLocator.Application.OnPrepareSavingData += () => Options.MusicMute = true;
            Options.SoundMute = true;

            Host.Pause(true);
            Scene(newSaves: false);

            Assert.True(Options.SoundMute);
            Assert.True(Options.MusicMute);
        }

        class Awaker : IAwake
        {
            /// <summary>
            /// Static and shared by every Awaker, so OrderScene.Setup clears it first.
            /// </summary>
            public static readonly List<string> Awoken = new List<string>();
            public readonly string Name;
            public Awaker() : this("requested") { }
            public Awaker(string name) => Name = name;
            public void OnAwake() => Awoken.Add(Name);
        }

        class Requested : Awaker, ICreateOnRequest { }

        class OrderScene : GameScene
        {
            protected override void Setup()
            {
                Awaker.Awoken.Clear();
                GameServiceLocator.Add(new Awaker("a"));
                GameServiceLocator.Get<Requested>();
                GameServiceLocator.Add(new Awaker("b"));
                Awaker.Awoken.Add("setup");
            }
        }

        [Fact]
        public void Core_AwakesAddedObjectsInOrderOnActivation_LaterOnesAtOnce()
        {
            TestScene.Start<OrderScene>(s => s.inputMode = GameInput.InputMode.Disable);
            // Setup finishes before any OnAwake: objects added or requested during it wait and are
            // awoken on activation in the order they were added.
            Assert.Equal(new[] {"setup", "a", "requested", "b"}, Awaker.Awoken);

            var late = new Awaker("late");
            GameServiceLocator.Add(late);
            // Once the scene is active an added object is awoken at once, and adding the same
            // object again does not awake it twice.
            GameServiceLocator.Add(late);

            Assert.Equal(new[] {"setup", "a", "requested", "b", "late"}, Awaker.Awoken);
        }

        class MenuScreen : ScreenBase
        {
            public int Showed, Hid;
            public override void OnShow() => Showed++;
            public override void OnHide() => Hid++;
        }

        class ShopScreen : ScreenBase
        {
            public int Hid;
            public override void OnHide() => Hid++;
        }

        class Popup : WindowBase
        {
            public int Hid;
            public override void OnHide() => Hid++;
        }

        [Fact]
        public void UI_ScreensReplaceEachOther_WindowsOverlay_BackReturns()
        {
            Scene(s =>
            {
                new GameObject("menu").AddComponent<MenuScreen>();
                new GameObject("shop").AddComponent<ShopScreen>();
                new GameObject("popup").AddComponent<Popup>();
            });
            var ui = GameServiceLocator.UI;

            var menu = ui.Show<MenuScreen>();
            // Showing a screen deactivates and hides the active one.
            var shop = ui.Show<ShopScreen>();
            Assert.Same(shop, ui.ActiveScreen);
            Assert.False(menu.gameObject.activeSelf);
            Assert.Equal(1, menu.Hid);

            // A window opens over the shop without replacing it as the active screen.
            var popup = ui.Show<Popup>();
            Assert.True(popup.gameObject.activeSelf);
            Assert.Same(shop, ui.ActiveScreen);
            ui.Hide<Popup>();
            Assert.False(popup.gameObject.activeSelf);
            Assert.Equal(1, popup.Hid);

            // BackScreen returns to the screen shown before the shop, showing menu a second time
            // and hiding shop.
            Assert.Same(menu, ui.BackScreen());
            Assert.Same(menu, ui.ActiveScreen);
            Assert.True(menu.gameObject.activeSelf);
            Assert.Equal(2, menu.Showed);
            Assert.Equal(1, shop.Hid);
        }
    }
}
