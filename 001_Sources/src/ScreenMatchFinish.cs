/*
 * Fills in the end-of-match results screen. On show it stops the bot emulator, switches the game
 * back to single-player, puts gameplay into its waiting state and writes the trip's parked-car
 * count and money total. It then reads the match player list from gameplay, sorts it by money
 * earned from highest to lowest and writes one ranked row per player. Closing returns to the main
 * menu.
 */
using GameFramework.UI;
using UnityEngine.UI;
using UnityEngine;
using GameFramework;
using GameFramework.Attributes;
using System.Collections.Generic;

namespace Sources
{
    public class ScreenMatchFinish : ScreenBase
    {
        #region Linsk UI elements
        [FoldoutGroupEverything("Linsk UI elements")]
        [SerializeField] private Text result_match_title;
        [SerializeField] private Text money_earned_title;
        [SerializeField] private Text points_received_title;
        [SerializeField] Text TotalParkedCarsInTrip;
        [SerializeField] Text TotalMoneyInTrip;
        [SerializeField] List<Text> RowsResultMatch;
        /// <summary>
        /// Place prefixes are matched to rows by position, so the player list can hold at most five
        /// entries and no more than there are rows in RowsResultMatch.
        /// </summary>
        private string[] EndingPlaces = { "1st -  ", "2n  -  ", "3rd -  ", "4th -  ", "5th -  " };
        private List<MultiplayerPlayerData> playersMatch = new List<MultiplayerPlayerData>();
        #endregion
        private MatchBotEmulator matchBotEmulator;

        public override void OnShow()
        {
            base.OnShow();
            // The emulator is fetched from gameplay on the first show only and reused on later
            // shows.
            if (matchBotEmulator == null)
                matchBotEmulator = Game.Gameplay.GetMatchBotEmulator();

            LocalizationUpdate();
            matchBotEmulator.StopMatchBotEmulator();
            Game.Gameplay.SetGameMode(GameMode.SINGLEPLAYER);
            SetAmountParkedCarsInTrip();
            SetTotalMoneyInTrip();
            Game.Gameplay.WaitingGame();
            // The list is read after the mode and waiting calls, so the table shows whatever money
            // values the players hold at that point.
            playersMatch = Game.Gameplay.GetMultiplayerPlayerDataList();
            GetSortedResultsMatch();
            GameServiceLocator.Sound.Play("window_show");
        }

        public override void OnHide()
        {
            base.OnHide();
        }

        private void LocalizationUpdate()
        {
            result_match_title.text = GameServiceLocator.Localization.Get("result_match_title");
            money_earned_title.text = GameServiceLocator.Localization.Get("money_earned_title");
            points_received_title.text = GameServiceLocator.Localization.Get("points_received_title");
        }

        private void SetAmountParkedCarsInTrip()
        {
            TotalParkedCarsInTrip.text = Game.Gameplay.GetTripCounterParkedCars().ToString();
        }

        private void SetTotalMoneyInTrip()
        {
            TotalMoneyInTrip.text = Game.Gameplay.GetTripCounterMoney() + "$";
        }

        private void GetSortedResultsMatch()
        {
            // Comparing y to x gives descending order, so money values 300, 500 and 100 are
            // written as 500, 300, 100.
            playersMatch.Sort((x, y) => y.MoneyEarned.CompareTo(x.MoneyEarned));

            for (int i = 0; i < playersMatch.Count; i++)
            {
                // A row reads as the place prefix, the money in brackets and then the name, for
                // example a first-place player with 500 becomes "1st -  [500] " followed by the
                // name.
                RowsResultMatch[i].text = EndingPlaces[i] + "[" + playersMatch[i].MoneyEarned.ToString() + "] " + playersMatch[i].NamePlayer;
            }
        }

        public void OnClose()
        {
            GameServiceLocator.UI.Show<ScreenMainMenu>();
        }

    }
}
