/*
 * Checks the game's rules by calling its objects in-process. Services boots MainScene with only
 * the config loaded. Example clears static state left by earlier tests, gives a fresh save folder
 * and a fixed seed, builds the whole example scene and runs it for one simulated second. The
 * static shorthand properties read through Game, so they only mean something after a setup has run
 * in the same test. Helpers turn car lists into arrays of receiving levels and times into "mm:ss"
 * strings, and Seconds steps the host one whole second per frame to drive timers, bots and
 * notification checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameFramework;
using GameFramework.Common;
using GameFramework.Core;
using GameFramework.Data;
using Sources;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules the game's jobs rest on - level and money, cards, gifts, the garage, the
    /// match timer and bots, the daily bonus and the free gift.
    /// </summary>
    public class GameRulesTests
    {
        // ---- setups --------------------------------------------------------------------------

        /// <summary>The game's services and config without the scene objects.</summary>
        static void Services() =>
            TestScene.Start<MainScene>(s => s.config = Resources.Load<GameConfig>("GameConfig"));

        /// <summary>The example's full scene (screens, car, parking), booted for a second.</summary>
        static void Example()
        {
            // Each Example starts from a fresh game: the host is reset, the options service
            // locator's non-public static Reset runs, every non-public static field of Game is set
            // to null, and each public static Pool field of Game gets a new Pool named after the
            // field.
            Host.Reset();
            typeof(GameServiceLocator<DataOptions>).GetMethod("Reset", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, null);
            foreach (var f in typeof(Game).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                f.SetValue(null, null);
            foreach (var f in typeof(Game).GetFields(BindingFlags.Static | BindingFlags.Public).Where(f => f.FieldType == typeof(Pool)))
                f.SetValue(null, new Pool(f.Name));
            // A new save folder keeps saves from earlier tests from being loaded, and seeding
            // Random with 1 makes the scene's random choices repeat from run to run.
            TestScene.NewSaveFolder();
            UnityEngine.Random.InitState(1);
            global::Example.SceneBuilder.Build();
            Host.Run(1f);
        }

        static Gameplay Play => Game.Gameplay;
        static Garage Cars => Game.Session.garage;
        static List<LevelTask> Tasks => Game.Config.LevelTask;
        /// <summary>
        /// Target(i) is the game-wide parked total that task i asks for, and level L waits for
        /// Target(L). So a level-1 player needs Target(1) parks to reach level 2.
        /// </summary>
        static int Target(int task) => Tasks[task].GetTargetParkedCars();
        /// <summary>
        /// The profit of the first car in the lineup, used as the amount of a plain park passed to
        /// OnMachineParked.
        /// </summary>
        static int Profit => Cars.GetDataMachineInGameOfIndex(0).GetProfit();

        /// <summary>
        /// A new garage car that copies only the receiving level and profit of the present car
        /// configured on the task, with 0 and false for the remaining arguments.
        /// </summary>
        static GarageMachineData Car(int task)
        {
            var config = Tasks[task].GetPresentCar();
            return new GarageMachineData(config.GetReceivingLevel(), config.GetProfit(), 0, false);
        }

        /// <summary>
        /// Reads indexes 0 to count-1 through the given getter and keeps each car's receiving
        /// level, so Lineup and InGarage give the two lists' levels in slot order.
        /// </summary>
        static int[] Levels(Func<int, GarageMachineData> at, int count) =>
            Enumerable.Range(0, count).Select(i => at(i).GetReceivingLevel()).ToArray();
        static int[] Lineup => Levels(Cars.GetDataMachineInGameOfIndex, Cars.GetCountMachinesInGame());
        static int[] InGarage => Levels(Cars.GetDataMachineInGarageOfIndex, Cars.GetCountMachinesInGarage());

        /// <summary>The current level's task speed plus the given increments.</summary>
        static float Speed(int increments) =>
            Tasks[Play.GetPlayerLevel() - 1].GetCharacterSpeed() + increments * Game.Config.DeltaIncrementSpeed;

        /// <summary>
        /// Both overloads print two-digit minutes and seconds, so tick lists can be compared as
        /// strings. For example, 90 seconds gives "01:30".
        /// </summary>
        static string Clock(Timer t) => $"{t.GetMinutes():00}:{t.GetSeconds():00}";
        static string Clock(int seconds) => $"{seconds / 60:00}:{seconds % 60:00}";

        /// <summary>
        /// Each frame is exactly one second, so a timer's per-second callback sees every second on
        /// its own rather than n seconds at once.
        /// </summary>
        static void Seconds(int n)
        {
            for (int i = 0; i < n; i++)
                Host.Frame(1f);
        }

        // ---- level, money, trip --------------------------------------------------------------

        [Fact]
        public void Level_RisesWhenParkedTotalReachesTaskTarget_ProgressBetweenTargets_HoldsPastLastTask()
        {
            // A fresh Example is at level 1, aiming at Target(1), with 0 progress.
            Example();
            Assert.Equal((1, Target(1), 0f), (Play.GetPlayerLevel(), Play.GetAmountTargetMachinesToLevelUp(), Play.GetProgressInPercentRatioToLevelUp()));

            for (int i = 0; i < Target(1) / 2; i++) Play.OnMachineParked(Profit);
            Assert.Equal(1, Play.GetPlayerLevel());
            Assert.Equal((float) (Target(1) / 2) / Target(1), Play.GetProgressInPercentRatioToLevelUp(), 3);

            while (Play.GetGameAmountParkedCars() < Target(1)) Play.OnMachineParked(Profit);
            // Reaching the target moves to level 2 and resets progress to 0. The speed is the
            // level-2 task's speed plus one increment for each of the Target(1) cars parked in
            // this trip, so the trip count survives the level-up.
            Assert.Equal((2, Target(2), 0f), (Play.GetPlayerLevel(), Play.GetAmountTargetMachinesToLevelUp(), Play.GetProgressInPercentRatioToLevelUp()));
            Assert.Equal(Tasks[1].GetCharacterSpeed() + Target(1) * Game.Config.DeltaIncrementSpeed, Play.GetCurrentPlayerMovingSpeed(), 3);

            int last = Tasks.Count - 1;
            while (Play.GetGameAmountParkedCars() < Target(last) - 1) Play.OnMachineParked(Profit);
            Assert.Equal((last, Target(last)), (Play.GetPlayerLevel(), Play.GetAmountTargetMachinesToLevelUp()));
            // Progress counts from the previous level's target. With targets 20 and 30 and 29
            // parked, it is (29-20)/(30-20) = 0.9.
            Assert.Equal((float) (Target(last) - 1 - Target(last - 1)) / (Target(last) - Target(last - 1)), Play.GetProgressInPercentRatioToLevelUp(), 3);

            // Ten parks pass the last target. The level stops at Tasks.Count, the target stays
            // Target(last), progress holds at 1, and the speed still follows the last task.
            for (int i = 0; i < 10; i++) Play.OnMachineParked(Profit);
            Assert.Equal((Tasks.Count, Target(last), 1f), (Play.GetPlayerLevel(), Play.GetAmountTargetMachinesToLevelUp(), Play.GetProgressInPercentRatioToLevelUp()));
            Assert.Equal(Tasks[last].GetCharacterSpeed() + Play.GetTripCounterParkedCars() * Game.Config.DeltaIncrementSpeed, Play.GetCurrentPlayerMovingSpeed(), 3);
        }

        [Fact]
        public void Trip_FinedParkTakesMoneyOnly()
        {
            Example();
            int p = Profit;

            // A negative profit lowers trip and game money by p, but it counts as no park and adds
            // no speed increment.
            Play.OnMachineParked(-p); // a multiplayer fine
            Assert.Equal((-p, 0, -p, 0), (Play.GetTripCounterMoney(), Play.GetTripCounterParkedCars(), Play.GetGameAmountMoney(), Play.GetGameAmountParkedCars()));
            Assert.Equal(Speed(0), Play.GetCurrentPlayerMovingSpeed());
        }

        [Fact]
        public void Trip_DoubleAddMinusMoney_ResetsClearTripOrSpeedButKeepTotals()
        {
            Example();
            int p = Profit;
            Play.OnMachineParked(p);
            Play.OnMachineParked(p);

            // Two parks make both counters 2p, and DoubleMoney doubles both to 4p. AddMoney and
            // MinusMoney then change only the game total: 4p + 1000 - 300 = 4p + 700.
            Play.DoubleMoney();
            Assert.Equal((4 * p, 4 * p), (Play.GetTripCounterMoney(), Play.GetGameAmountMoney()));
            Play.AddMoney(1000);
            Play.MinusMoney(300);
            Assert.Equal(4 * p + 700, Play.GetGameAmountMoney());

            // Resetting the speed keeps the trip counters at 4p and 2.
            Play.ResetPlayerDeltaSpeed();
            Assert.Equal(Speed(0), Play.GetCurrentPlayerMovingSpeed());
            Assert.Equal((4 * p, 2), (Play.GetTripCounterMoney(), Play.GetTripCounterParkedCars()));

            Play.OnMachineParked(p);
            // The trip now holds 3 cars, but the speed has a single increment, so increments are
            // counted from the last speed reset.
            Assert.Equal(Speed(1), Play.GetCurrentPlayerMovingSpeed());
            // A restart clears the trip and its speed. The totals gain only the third park: money
            // 4p + 700 + p, parked 3.
            Play.ResetProgressInTripForRestart();
            Assert.Equal((0, 0, Speed(0)), (Play.GetTripCounterMoney(), Play.GetTripCounterParkedCars(), Play.GetCurrentPlayerMovingSpeed()));
            Assert.Equal((5 * p + 700, 3), (Play.GetGameAmountMoney(), Play.GetGameAmountParkedCars()));
        }

        // ---- cards and gifts -----------------------------------------------------------------

        [Fact]
        public void Cards_GoldAddsProfitForItsLevels_SetDealsOneRareCardEach()
        {
            Services();
            var car = Cars.GetDataMachineInGameOfIndex(0);
            // step is a tenth of the first task's car profit, at least 1. A profit of 25 gives 2,
            // and a profit of 5 gives 0, which is raised to 1.
            int step = Math.Max(1, Tasks[0].GetPresentCar().GetProfit() / 10), gold = Game.Config.GoldCardLevelUpValue;
            int profit = car.GetProfit();

            // ApplyCard with no arguments deals a gold card on in-game slot 0. That car's profit
            // rises by GoldCardLevelUpValue steps, and the card reports both the amount added and
            // the new profit.
            var card = Play.ApplyCard().GetApplyingCardDataOfIndex(0);
            Assert.Equal((CardType.GOLD_CARD, MachineType.IN_GAME, 0), (card.GetCardType(), card.GetMachineType(), card.GetMachineIndex()));
            Assert.Equal((profit + gold * step, gold * step, car.GetProfit()),
                (car.GetProfit(), card.GetAddedProfitMachine(), card.GetCurrentProfitMachine()));

            var set = Play.ApplySetCard(4);
            Assert.Equal(4, set.GetSizeSequence());
            Assert.All(Enumerable.Range(0, 4).Select(set.GetApplyingCardDataOfIndex), c => Assert.Equal(CardType.RARE_CARD, c.GetCardType()));
        }

        [Fact]
        public void LevelUp_GiftsFillLineupToFour_ThenGarageToTwenty_ThenAreDropped()
        {
            Example();
            // Setting the level straight to 6 makes ScreenLevelUp hand out a gift for each level
            // past the last one received.
            Game.Session.CurrentPlayerLevel = 6;
            Game.UI.Show<ScreenLevelUp>();
            // Tasks 1..5 give one car each: three complete the lineup, two go to the garage.
            Assert.Equal(new[] {1, 2, 3, 4}.Select(i => Tasks[i - 1].GetPresentCar().GetReceivingLevel()), Lineup);
            Assert.Equal(new[] {Tasks[4], Tasks[5]}.Select(t => t.GetPresentCar().GetReceivingLevel()), InGarage);
            // The last received level becomes 6, so a later level-up only gives gifts for levels
            // above 6.
            Assert.Equal(6, Play.GetLastReceivedLevel());

            while (Cars.GetCountMachinesInGarage() < 19) Cars.AddMachineToGarage(Car(0));
            Game.UI.Show<ScreenMainMenu>();
            Game.Session.CurrentPlayerLevel = 8;
            // Level 8 gives the gifts of Tasks[6] and Tasks[7]. The lineup stays at 4, Tasks[6]'s
            // car fills the twentieth garage slot, Tasks[7]'s car is not stored, and the last
            // received level still moves to 8.
            Game.UI.Show<ScreenLevelUp>();
            Assert.Equal((4, 20, 8), (Cars.GetCountMachinesInGame(), Cars.GetCountMachinesInGarage(), Play.GetLastReceivedLevel()));
            Assert.Equal(Tasks[6].GetPresentCar().GetReceivingLevel(), InGarage[19]);
        }

        // ---- garage --------------------------------------------------------------------------

        [Fact]
        public void Garage_SwapsAndMoves_KeepEachCarOnce_TypeSwapChangesTheDrivenCar()
        {
            Example();
            // The lineup holds one level-1 car, and the garage now holds levels [2, 3].
            Cars.AddMachineToGarage(Car(1));
            Cars.AddMachineToGarage(Car(2));
            var driver = Play.GetCharacterBehaviour().transform;

            // Swapping garage slot 1 (level 3) with lineup slot 0 (level 1) gives lineup [3] and
            // garage [2, 1]. The driver's single child is the level-3 model, so the driven car is
            // replaced rather than added to.
            Cars.SwapMachinesInTypeSlots(1, 0);
            Assert.Equal(new[] {3}, Lineup);
            Assert.Equal(new[] {2, 1}, InGarage);
            Assert.Equal((1, "Machine3(Clone)"), (driver.childCount, driver.GetChild(0).name));

            Cars.SwapTwoMachinesInGarage(0, 1);
            Assert.Equal(new[] {1, 2}, InGarage);
            // Moving a garage car into the lineup appends it after the existing car.
            Cars.MoveMachineGarageToGame(0);
            Assert.Equal(new[] {3, 1}, Lineup);
            Assert.Equal(new[] {2}, InGarage);
            Cars.SwapTwoMachinesInGame(0, 1);
            Assert.Equal(new[] {1, 3}, Lineup);
            Assert.Equal(1, driver.childCount);
            // Moving a lineup car to the garage appends it at the garage's end, giving garage [2,
            // 1].
            Cars.MoveGameMachineToGarage(0);
            Assert.Equal(new[] {3}, Lineup);
            Assert.Equal(new[] {2, 1}, InGarage);
        }

        // ---- match timer and bots ------------------------------------------------------------

        static (Timer timer, List<string> ticks, List<bool> ends) StartTimer(float minutes, Timer.TimerType type)
        {
            var timer = new Timer(minutes, type);
            var ticks = new List<string>();
            var ends = new List<bool>();
            // Each second's tick records the clock as shown at that moment, and each completion
            // records the bool it was given.
            timer.secondTickCallback = () => ticks.Add(Clock(timer));
            timer.timerIsCompletedCallback = ends.Add;
            timer.StartMatchTimer();
            return (timer, ticks, ends);
        }

        [Fact]
        public void Timer_CountDownOrUp_ShowsEachSecondToTheEnd_WholeMinutesToo_CompletesOnceAndStops()
        {
            // Three cases: a 90-second countdown, a whole-minute countdown, and a one-minute
            // count-up.
            foreach (var (minutes, type) in new[] {(1.5f, Timer.TimerType.COUNTDOWN), (1f, Timer.TimerType.COUNTDOWN), (1f, Timer.TimerType.COUNTUP)})
            {
                TestScene.Start<GameScene>();
                var (timer, ticks, ends) = StartTimer(minutes, type);
                int total = (int) (minutes * 60);
                bool down = type == Timer.TimerType.COUNTDOWN;
                // Before any frame, a countdown shows its full time (01:30 for 1.5 minutes) and a
                // count-up shows 00:00.
                Assert.Equal(Clock(down ? total : 0), Clock(timer));

                // Five extra seconds past the end must add no ticks and no second completion.
                Seconds(total + 5);
                // A 90-second countdown ticks 01:29 down to 00:00, and a one-minute count-up ticks
                // 00:01 up to 01:00. The completion reports true once.
                Assert.Equal(Enumerable.Range(1, total).Select(i => Clock(down ? total - i : i)), ticks);
                Assert.Equal(new[] {true}, ends);
                Assert.Equal(Timer.TimerState.OFF, timer.GetTimerState());
            }
        }

        [Fact]
        public void Timer_PauseHoldsTheTime_StopReportsFalseOnlyWhenAsked()
        {
            TestScene.Start<GameScene>();
            var (timer, ticks, ends) = StartTimer(1.5f, Timer.TimerType.COUNTDOWN);
            Seconds(5);
            timer.PauseMatchTimer();
            Seconds(3);
            // Five seconds off 01:30 leave 01:25. The three paused seconds add no ticks and do not
            // move the clock.
            Assert.Equal(("01:25", 5, Timer.TimerState.PAUSE), (Clock(timer), ticks.Count, timer.GetTimerState()));

            // StopMatchTimer without an argument calls no completion. With true, it calls the
            // completion once with false, shows 00:00 and turns the timer off.
            timer.StartMatchTimer();
            timer.StopMatchTimer();
            Seconds(2);
            Assert.Empty(ends);
            timer.StartMatchTimer();
            timer.StopMatchTimer(true);
            Seconds(2);
            Assert.Equal(new[] {false}, ends);
            Assert.Equal(("00:00", 5, Timer.TimerState.OFF), (Clock(timer), ticks.Count, timer.GetTimerState()));
        }

        [Fact]
        public void MatchBots_OnlyBotsChangeInStepsOf20_NeverBelowZero_CallbackEachTick()
        {
            Services();
            // The fixed seed makes the bots' random earnings repeat between runs.
            UnityEngine.Random.InitState(1);
            // The first entry is the player with 40, followed by three bots with 0 each.
            var players = new List<MultiplayerPlayerData> {new MultiplayerPlayerData {NamePlayer = Play.GetPlayerName(), MoneyEarned = 40}};
            players.AddRange(new[] {"Alex", "Olga", "Ivan"}.Select(n => new MultiplayerPlayerData {NamePlayer = n, MoneyEarned = 0}));
            var bots = new MatchBotEmulator(Play.GetPlayerName(), ref players);
            int updates = 0, lowest = 0;
            // Counts the callbacks and tracks the lowest money seen across all players after any
            // update.
            bots.updateDataCallback = () =>
            {
                updates++;
                lowest = Math.Min(lowest, players.Min(x => x.MoneyEarned));
            };

            bots.StartMatchBotEmulator();
            Seconds(60);
            bots.StopMatchBotEmulator();
            Seconds(3);

            // Sixty seconds give sixty updates, and the three seconds after the stop give none.
            // The player's 40 is untouched, no one went below zero, and the bots moved in
            // multiples of 20 and earned something between them.
            Assert.Equal(60, updates);
            Assert.Equal(40, players[0].MoneyEarned);
            Assert.Equal(0, lowest);
            Assert.All(players.Skip(1), b => Assert.Equal(0, b.MoneyEarned % 20));
            Assert.True(players.Skip(1).Sum(b => b.MoneyEarned) > 0);
        }

        // ---- daily bonus and free gift -------------------------------------------------------

        static (bool claim, bool done)[] Days(WindowDailyBonus window)
        {
            // Reads the window's private element list by reflection and returns, for each day,
            // whether its claim button and its completed check are active.
            var days = (List<DailyBonusElementUI>) typeof(WindowDailyBonus)
                .GetField("dailyBonusElementUIs", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
            return days.Select(d => (d.claim_button.gameObject.activeSelf, d.completed_check.activeSelf)).ToArray();
        }

        static WindowDailyBonus ShowBonus(int consecutiveDays, bool newDay)
        {
            var launches = Game.Get<DataLaunches>();
            launches.ConsecutiveDays = consecutiveDays;
            launches.NewDay = newDay;
            launches.Launches = consecutiveDays + 1; // a week wrapped after the first launch
            var window = Game.UI.Get<WindowDailyBonus>();
            // Hiding before Show makes the window open again each time, using the launch values
            // just set.
            window.Hide();
            window.Show();
            return window;
        }

        [Fact]
        public void DailyBonus_DayOfWeekFromConsecutiveDays()
        {
            Example();
            (bool, bool) claim = (true, false), done = (false, true), later = (false, false);

            // Three consecutive days on a new day leave days 1 and 2 done and day 3 claimable.
            // Without a new day, day 3 is already done. Seven days on a new day make day 7
            // claimable.
            Assert.Equal(new[] {done, done, claim, later, later, later, later}, Days(ShowBonus(3, true)));
            Assert.Equal(new[] {done, done, done, later, later, later, later}, Days(ShowBonus(3, false)));
            Assert.Equal(new[] {done, done, done, done, done, done, claim}, Days(ShowBonus(7, true)));
        }

        [Fact]
        public void DailyBonus_GoldCardDaysApplyAndShowTheCard_TheLastDayToo()
        {
            Example();
            int money = Play.GetGameAmountMoney();

            // Days 4 and 7 are gold-card days. Claiming either marks it done and opens the card
            // screen.
            foreach (var day in new[] {4, 7})
            {
                Assert.Equal(DailyBonusType.GOLD_CARD, Game.Config.DailyBonuses[day - 1].GetBonusType());
                var window = ShowBonus(day, true);
                window.OnClaimBonus(day);
                Assert.Equal((false, true), Days(window)[day - 1]);
                Assert.True(Game.UI.Get<ScreenApplyingCards>().gameObject.activeSelf);
            }
            // Gold-card days pay no money. Each claim raises the first lineup car's progress level
            // by GoldCardLevelUpValue, so two claims give twice that.
            Assert.Equal(money, Play.GetGameAmountMoney());
            Assert.Equal(2 * Game.Config.GoldCardLevelUpValue, Cars.GetDataMachineInGameOfIndex(0).GetProgressLevel());
        }

        [Fact]
        public void FreeGift_NotAvailableHalfAnHourAfterTake()
        {
            Services();
            var messenger = Game.NotificationMessenger;
            int available = 0;
            messenger.OnFreeGiftIsAvalaibleActionCallback = () => available++;

            // The gift was taken 30 minutes ago. Two seconds later it is still unavailable, and
            // the availability callback has not fired.
            Game.Session.GiftIsAvalaible = false;
            Game.Session.LastDateTimeGiftTake = DateTime.Now.AddMinutes(-30);
            Seconds(2);
            Assert.Equal((false, 0), (messenger.FreeGiftIsAvalaible(), available));
        }
    }
}
