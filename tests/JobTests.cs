/*
 * Runs the built example as a separate dotnet process for each scenario. It writes typed command
 * lines (click, wait, hold, screen, quit) to the process's standard input, then checks the printed
 * screens and log and the JSON save files the run leaves behind. Each test instance has its own
 * temporary save folder, passed through UNITY_PERSISTENT_DATA_PATH. A second Run in the same test
 * therefore continues from the first run's saves, and WriteSave can seed a save before a run.
 * After cuts the output at the last echo of a command, so assertions see only what followed it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One test a job, through the example as a person runs it: the host process builds the scene
    /// and MainScene, takes the typed lines, and prints the screens and the log.
    /// </summary>
    public class JobTests
    {
        // With the example's fixed seed, the first free bays are reached after these waits.
        const string FirstPark = "wait 5.633\nhold 0.65\nwait 2";
        /// <summary>
        /// Waits are relative to the previous line, so this times the next bay from the end of
        /// FirstPark's input.
        /// </summary>
        const string SecondPark = "wait 3.633\nhold 0.65\nwait 2";
        /// <summary>
        /// Presses off any bay and waits 12 seconds, so the reborn window is up by the time the
        /// following lines click it.
        /// </summary>
        const string Fail = "wait 3\nhold 0.65\nwait 12";
        // Pressed too late, the car drifts into the parked car past its bay.
        const string Crash = "wait 5.9\nhold 0.65\nwait 12";
        /// <summary>
        /// Dismisses the daily-bonus window and accepts ads consent, the two windows a first run
        /// shows.
        /// </summary>
        const string Menu = "click WindowDailyBonus.Hide\nclick WindowAdsConsent/AcceptButton";

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own GUID-named save
        /// folder.
        /// </summary>
        readonly string _saves = Path.Combine(Path.GetTempPath(), "parking-jobs", Guid.NewGuid().ToString("N"));

        string Run(params string[] lines)
        {
            Directory.CreateDirectory(_saves);
            // Starts the example.dll copied next to the tests, with both standard streams
            // redirected.
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
            };
            start.Environment["UNITY_PERSISTENT_DATA_PATH"] = _saves;
            using var process = Process.Start(start);
            // Reading output starts before any input is written, so a full output pipe cannot
            // stall the child while the test is still writing.
            var output = process.StandardOutput.ReadToEndAsync();
            // The lines are joined with newlines and quit is added, so the process ends after the
            // last command. Closing input marks the end.
            process.StandardInput.Write(string.Join("\n", lines) + "\nquit\n");
            process.StandardInput.Close();
            // Fails the test if the process has not exited within two minutes.
            Assert.True(process.WaitForExit(120000));
            return output.Result;
        }

        string Save(string name) => File.ReadAllText(Path.Combine(_saves, name + ".json"));

        void WriteSave(string name, string json)
        {
            Directory.CreateDirectory(_saves);
            File.WriteAllText(Path.Combine(_saves, name + ".json"), json);
        }

        /// <summary>
        /// Uses the last echo of "&gt; command", so a command used twice gives the text after its
        /// final use, echo line included. An absent command gives -1, and Substring throws.
        /// </summary>
        static string After(string output, string command) => output.Substring(output.LastIndexOf("> " + command));

        /// <summary>
        /// Builds a launches save with Launches and ConsecutiveDays both set to days. The closing
        /// time is two hours ago and NextConsecutiveDay is the given time, both as Windows file
        /// times.
        /// </summary>
        static string Launches(int days, DateTime nextDay) =>
            "{\"Launches\":" + days + ",\"ClosingTime\":{\"value\":" + DateTime.Now.AddHours(-2).ToFileTime() +
            "},\"NextConsecutiveDay\":{\"value\":" + nextDay.ToFileTime() + "},\"ConsecutiveDays\":" + days + "}";

        [Fact]
        public void Start_FirstRunAsksConsentAndShowsDailyBonus_NextRunShowsPendingLevelUpThenMenu()
        {
            // Level 2 is reached in the run, which is quit before it ends.
            var first = Run(Menu, "click ScreenMainMenu.OnButtonPlaySingleplayerGame", FirstPark, SecondPark);
            Assert.Contains("[WindowDailyBonus]", first);
            Assert.Contains("[WindowAdsConsent]", first);

            // The first run reached level 2 and quit, so the next run opens on the level-up screen
            // and does not ask for consent again.
            var next = Run("click ScreenLevelUp.OnClose", "screen");
            Assert.DoesNotContain("[WindowAdsConsent]", next);
            Assert.Contains("text_new_level_index: Level 2 reached!", next);
            // The lineup holds the level-1 car of profit 25, followed by the level-2 gift.
            Assert.Contains("\"machinesInGame\":[{\"receivingLevel\":1,\"profit\":25,\"progressLevel\":0,\"upgradedByCards\":false},{\"receivingLevel\":2", Save("Session"));
            var menu = After(next, "screen");
            Assert.Contains("[ScreenMainMenu]", menu);
            Assert.Contains("current_player_level_value: *Level 2*", menu);
            Assert.Contains("target_parked_cars_to_level_up_value: To level up: 5", menu);
            Assert.Contains("amount_parked_cars_value: Parked: 2", menu);
            Assert.Contains("gift_sprite: <gift_sprite>", menu);
        }

        [Fact]
        public void Consent_DisagreeIsStoredAndStartsAdsWithoutPersonalizing()
        {
            // Denying consent saves privacyDataConsent 3 and starts ads with npa=1, which is
            // non-personalized.
            var output = Run("click WindowAdsConsent/DeniedButton");
            Assert.Contains("\"privacyDataConsent\":3", Save("DataOptions"));
            Assert.Contains("Game Module Ads Initialize", output);
            Assert.Contains("rewarded video admob-rewarded-id loaded (npa=1)", output);
        }

        [Fact]
        public void SinglePlayer_PerfectParkPaysTwiceTheProfit_NormalParkOnce()
        {
            // Holding 0.58 instead of 0.65 gives a normal park. With a profit of 25, the perfect
            // park pays 50 and the normal one 25, for the 75 shown and saved.
            var output = Run(Menu, "click ScreenMainMenu.OnButtonPlaySingleplayerGame", FirstPark, "wait 3.633\nhold 0.58\nwait 2", "screen");
            Assert.Contains("Parking Successful: Perfecto quality", output);
            Assert.Contains("Parking Successful: Normal quality", output);
            var hud = After(output, "screen");
            Assert.Contains("CounterMachinesInTrip: 2", hud);
            Assert.Contains("CounterMoney: $ 75", hud);
            Assert.Contains("\"GameAmountParkedCars\":2,\"GameAmountMoney\":75", Save("Session"));
        }

        [Fact]
        public void Failure_CrashBringsPoliceThenRebornWindow_ContinueWithRewardedAd_RestartFromZero()
        {
            // Continued, the car backs up before the bay it missed and parks there.
            var output = Run(Menu, "click ScreenMainMenu.OnButtonPlaySingleplayerGame", Crash, "screen",
                "click WindowRebornLife.OnRebornLifePlayer", "wait 4.4\nhold 0.65\nwait 2", "screen",
                Fail, "click WindowRebornLife.OnRestart", "screen");
            // The crash is logged, the siren plays, and the reborn window opens.
            Assert.Contains("Crash", output);
            Assert.Contains("Sound: police_siren", output);
            Assert.Contains("[WindowRebornLife]", output);
            // After continuing, the trip counts one park and the reborn window stays closed.
            var continued = After(output, "click WindowRebornLife.OnRebornLifePlayer");
            Assert.Contains("CounterMachinesInTrip: 1", continued);
            Assert.DoesNotContain("[WindowRebornLife]", continued);
            // A restart clears the trip's car count and money.
            var restarted = After(output, "click WindowRebornLife.OnRestart");
            Assert.Contains("CounterMachinesInTrip: 0", restarted);
            Assert.Contains("CounterMoney: $ 0", restarted);
        }

        [Fact]
        public void GameOver_ShowsTotals_DoublesCoinsWithRewardedAd()
        {
            // One perfect park pays 50, and the rewarded ad on the game-over screen doubles it to
            // the 100 shown and saved.
            var output = Run(Menu, "click ScreenMainMenu.OnButtonPlaySingleplayerGame", FirstPark, Fail,
                "click WindowRebornLife.OnClose", "click ScreenGameOver.OnDoubleScores", "wait 1", "screen");
            var totals = After(output, "screen");
            Assert.Contains("TotalParkedCarsInTripValue: 1", totals);
            Assert.Contains("TotalMoneyInTripValue: 100$", totals);
            Assert.Contains("\"GameAmountMoney\":100", Save("Session"));
        }

        [Fact]
        public void LevelUp_GiftGoesToGarageWhenLineupIsFull_RatingFromLevelThree()
        {
            var first = After(Run(Menu, "click ScreenMainMenu.OnButtonPlaySingleplayerGame", FirstPark, SecondPark, Fail,
                "click WindowRebornLife.OnClose", "click ScreenGameOver.OnClose", "screen"), "screen");
            // Level 2 gives the Sedan to the lineup, and the rating window does not appear at
            // level 2.
            Assert.Contains("text_new_level_index: Level 2 reached!", first);
            Assert.Contains("text_machine_name: Sedan", first);
            Assert.DoesNotContain("[WindowGameRated]", first);
            Assert.Contains("\"machinesInGame\":[{\"receivingLevel\":1,\"profit\":25,\"progressLevel\":0,\"upgradedByCards\":false},{\"receivingLevel\":2", Save("Session"));
            var car = "{\"receivingLevel\":1,\"profit\":25,\"progressLevel\":0,\"upgradedByCards\":false}";
            // Four level-1 cars fill the lineup, and 4 parked cars are one short of level 3's
            // target of 5.
            WriteSave("Session", "{\"CurrentPlayerLevel\":2,\"LastReceivedLevel\":2,\"GameAmountParkedCars\":4," +
                "\"garage\":{\"machinesInGame\":[" + string.Join(",", Enumerable.Repeat(car, 4)) + "],\"machinesInGarage\":[]}}");
            // Level 2 drives faster, so its first bay comes a little later.
            var output = Run("click ScreenMainMenu.OnButtonPlaySingleplayerGame", "wait 5.75\nhold 0.65\nwait 2", Fail,
                "click WindowRebornLife.OnClose", "click ScreenGameOver.OnClose", "screen");
            var shown = After(output, "screen");
            // The level-3 Pickup goes to the garage, and the rating window now shows.
            Assert.Contains("text_new_level_index: Level 3 reached!", shown);
            Assert.Contains("text_machine_name: Pickup", shown);
            Assert.Contains("[WindowGameRated]", shown);
            Assert.Contains("\"machinesInGarage\":[{\"receivingLevel\":3", Save("Session"));
        }

        [Fact]
        public void Garage_TwoPicksSwapCars_ShowingInfoBetween()
        {
            var output = Run(Menu, "click ScreenMainMenu.OnButtonPlaySingleplayerGame", FirstPark, SecondPark, Fail,
                "click WindowRebornLife.OnClose", "click ScreenGameOver.OnClose", "click ScreenLevelUp.OnGarage",
                "click ScreenGarage/ActiveMachinesSlots1/button_slot", "screen",
                "click ScreenGarage/ActiveMachinesSlots0/button_slot", "screen");
            // The first pick shows the car's info window. The second pick swaps the two lineup
            // slots, so their sprites trade places.
            Assert.Contains("[WindowGarageMachineInfo]", After(output, "click ScreenGarage/ActiveMachinesSlots1/button_slot"));
            var swapped = After(output, "screen");
            Assert.Contains("ActiveMachinesSlots0/machine_sprite: <Machine2>", swapped);
            Assert.Contains("ActiveMachinesSlots1/machine_sprite: <Machine1>", swapped);

            // An active car picked first and a garage car second swap between the lists too.
            WriteSave("Session", "{\"CurrentPlayerLevel\":2,\"LastReceivedLevel\":2,\"garage\":{\"machinesInGame\":[" +
                "{\"receivingLevel\":1,\"profit\":25}],\"machinesInGarage\":[{\"receivingLevel\":3,\"profit\":40}]}}");
            // The garage is opened from the menu. An active pick followed by a garage pick moves
            // Machine3 into the lineup and Machine1 into the garage.
            var between = After(Run("click ScreenMainMenu.OnButtonGarage", "click ScreenGarage/ActiveMachinesSlots0/button_slot",
                "click ScreenGarage/GarageMachinesSlots0/button_slot", "screen"), "screen");
            Assert.Contains("ActiveMachinesSlots0/machine_sprite: <Machine3>", between);
            Assert.Contains("GarageMachinesSlots0/machine_sprite: <Machine1>", between);
        }

        [Fact]
        public void Shop_TenCardsFor1250_RefusedWithoutMoney_StorePackUnpaid_FreeCardForAd()
        {
            // Two AddMoney clicks give 2000, and the ten-card pack at 1250 leaves the 750 checked
            // later. Once money is short, buttonBuy_3 can no longer be tapped.
            var output = Run(Menu, "click ScreenMainMenu.OnAddMoney", "click ScreenMainMenu.OnAddMoney",
                "click ScreenMainMenu.OnButtonShop", "click ScreenShop/buttonBuy_3", "screen",
                "click ScreenApplyingCards.OnPickup", "wait 1", "click ScreenShop/buttonBuy_3",
                "click ScreenShop.OnPayLittleSetCard", "wait 0.1", "screen", "click ScreenShop/buttonBuy_5", "wait 1", "screen");
            // Only the output before the card pickup is kept, so After finds the first buy and its
            // card screen.
            var cards = output.Substring(0, output.IndexOf("> click ScreenApplyingCards"));
            Assert.Contains("text_level_machine_title: Level 3", After(cards, "click ScreenShop/buttonBuy_3"));
            Assert.Contains("No button to tap: ScreenShop/buttonBuy_3", After(output, "click ScreenShop/buttonBuy_3"));
            // After the store-pack attempt, money is still 750, the pack button is disabled, and
            // the purchase is reported as failed.
            var shop = After(output, "wait 0.1");
            Assert.Contains("money_amount: 750$", shop);
            Assert.Contains("buttonBuy_3: (disabled)", shop);
            Assert.Contains("description_info_text: Purchase failed", shop);
            // The free card plays a rewarded video and adds 3 levels, shown as +3.
            var free = After(output, "click ScreenShop/buttonBuy_5");
            Assert.Contains("rewarded video admob-rewarded-id shown, rewarded, closed", free);
            Assert.Contains("text_level_up_value: +3", free);
            Assert.Contains("\"progressLevel\":13", Save("Session"));
        }

        [Fact]
        public void FreeGift_TakingPlansNotifications_GiftBackAfterAnHour()
        {
            // Taking the free gift schedules notification 1 in an hour and notification 2 daily.
            // The menu then shows no gift. Turning notifications off clears them all.
            var output = Run(Menu, "click ScreenMainMenu.OnButtonShop", "click ScreenShop.OnGetFreeCard", "wait 1",
                "click ScreenApplyingCards.OnPickup", "wait 1", "click ScreenShop.OnClose", "screen",
                "click ScreenMainMenu.OnButtonSettings", "click ScreenSettings/notifications_toggle");
            Assert.Contains("[LocalNotification] schedule 1 in 3600000 ms", output);
            Assert.Contains("[LocalNotification] schedule 2 in 86400000 ms, every 86400000 ms", output);
            var menu = After(output, "screen");
            Assert.Contains("[ScreenMainMenu]", menu);
            Assert.DoesNotContain("gift_sprite", menu);
            Assert.Contains("[LocalNotification] clear all", output);

            var session = Save("Session");
            // 32 is the length of the prefix "LastDateTimeGiftTake":{"value": including its
            // quotes, so the substring starts at the saved file time, which then runs up to the
            // next '}'.
            var taken = session.Substring(session.IndexOf("\"LastDateTimeGiftTake\":{\"value\":") + 32);
            taken = taken.Substring(0, taken.IndexOf('}'));
            // Moving the take time to 61 minutes ago makes the next run, with no commands, show
            // the gift again.
            WriteSave("Session", session.Replace(taken, DateTime.Now.AddMinutes(-61).ToFileTime().ToString()));
            Assert.Contains("gift_sprite: <gift_sprite>", Run());
        }

        [Fact]
        public void Settings_SwitchesSaveOptions_LanguageShowsRussian_PrivacyPolicyOpens()
        {
            var output = Run(Menu, "click ScreenMainMenu.OnButtonSettings", "click ScreenSettings/sound_mute_toggle",
                "click ScreenSettings/music_mute_toggle", "click ScreenSettings/vibration_toggle",
                "click ScreenSettings/language_en_ru_toggle", "click ScreenSettings.OnPrivacyPolicy", "screen");
            // The three toggles and the language choice are saved at once.
            Assert.Contains("\"soundMute\":true,\"musicMute\":true,\"vibration\":false,\"notifications\":true", Save("DataOptions"));
            Assert.Contains("settings_screen_title_text: НАСТРОЙКИ", After(output, "screen"));
            Assert.Contains("Application.OpenURL: https://example.com/privacy-policy", output);
            Assert.Contains("\"language\":\"Russian\"", Save("DataOptions"));

            // A second run keeps the settings: the Russian title, the language toggle off, and a
            // crash without vibration.
            var restarted = After(Run("click ScreenMainMenu.OnButtonSettings", "screen", "click ScreenSettings.OnClose",
                "click ScreenMainMenu.OnButtonPlaySingleplayerGame", Crash), "screen");
            Assert.Contains("settings_screen_title_text: НАСТРОЙКИ", restarted);
            Assert.Contains("language_en_ru_toggle: off", restarted);
            Assert.Contains("Crash", restarted);
            Assert.DoesNotContain("Handheld.Vibrate", restarted);
        }

        [Fact]
        public void DailyBonus_SecondDayInARowClaimsItsMoney()
        {
            // A first run creates the saves and gets past consent.
            Run(Menu);
            // One consecutive day, with the next consecutive day an hour ago, makes day 2
            // claimable on this run. Day 1 already shows as completed.
            WriteSave("DataLaunches", Launches(1, DateTime.Now.AddHours(-1)));
            var output = Run("click WindowDailyBonus/dailyBonusElementUIs1/claim_button", "screen");
            Assert.Contains("dailyBonusElementUIs0/completed_check/completed_title: Completed", output);
            Assert.Contains("dailyBonusElementUIs1/completed_check/completed_title: Completed", After(output, "screen"));
            Assert.Contains("\"GameAmountMoney\":200", Save("Session"));
        }

        [Fact]
        public void Multiplayer_MatchAgainstBotsEndsWithRankedResults()
        {
            var output = Run(Menu, "click ScreenMainMenu.OnButtonPlayMultiplayerGame", "wait 3", "screen", "wait 95", "screen");
            // Three seconds into the match, the timer reads 01:2x, counting down from 90 seconds.
            Assert.Contains("MatchTimerText: 01:2", After(output, "wait 3"));
            var results = After(output, "wait 95");
            Assert.Contains("[ScreenMatchFinish]", results);
            // Takes the number between the first '[' and ']' of each results row. Five rows are
            // expected, in descending order.
            var money = results.Split('\n').Where(l => l.Contains("RowsResultMatch"))
                .Select(l => int.Parse(l.Substring(l.IndexOf('[') + 1, l.IndexOf(']') - l.IndexOf('[') - 1))).ToList();
            Assert.Equal(5, money.Count);
            Assert.Equal(money.OrderByDescending(m => m), money);
        }

        [Fact]
        public void AddMoney_MenuButtonAddsAThousand()
        {
            // A single AddMoney click shows 1000 in the shop.
            var output = Run(Menu, "click ScreenMainMenu.OnAddMoney", "click ScreenMainMenu.OnButtonShop", "screen");
            Assert.Contains("money_amount: 1000$", After(output, "screen"));
        }
    }
}
