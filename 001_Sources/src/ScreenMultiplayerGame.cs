/*
 * Runs the live multiplayer match screen. On show it routes the gameplay timer's per-second and
 * completion callbacks to this screen, starts the timer and the game, and adds the local player's
 * entry to the match player list. The bot emulator's update callback then re-sorts and redraws the
 * standings each time the bots change. When the timer completes the match finish screen opens.
 * Hiding stops the emulator and timer and resets the character unless its auto state is already
 * STOP.
 */
using GameFramework.UI;
using UnityEngine.UI;
using UnityEngine;
using GameFramework;
using GameFramework.Attributes;
using System.Collections.Generic;

namespace Sources
{
    public class ScreenMultiplayerGame : ScreenBase
    {
        #region Linsk UI elements
        [FoldoutGroupEverything("Linsk UI elements")]
        [SerializeField] private Text MatchTimerText;
        [SerializeField] List<Text> RowsTablePlayers = new List<Text>();
        private string[] EndingPlaces = { "1st -  ", "2n  -  ", "3rd -  ", "4th -  ", "5th -  " };
        /// <summary>
        /// A single entry for the local player is kept for the screen's lifetime, and its name and
        /// money are rewritten on every sort.
        /// </summary>
        private MultiplayerPlayerData playerData = new MultiplayerPlayerData();
        private List<MultiplayerPlayerData> playersMatch = new List<MultiplayerPlayerData>();
        #endregion
        private Timer matchTimer;
        private MatchBotEmulator matchBotEmulator;

        public override void OnShow()
        {
            base.OnShow();
            if(matchTimer == null)
                matchTimer = Game.Gameplay.GetTimerMatch();
            if(matchBotEmulator == null)
                matchBotEmulator = Game.Gameplay.GetMatchBotEmulator();
            // The callbacks are assigned rather than added, so each show replaces whatever handler
            // the timer held before.
            matchTimer.timerIsCompletedCallback = ActionOnTimerIsCompleted; // in Timer.cs
            matchTimer.secondTickCallback = ActionOnSecondTick;
            matchTimer.StartMatchTimer();
            // The timer text is drawn once right away so it is correct before the first second
            // tick arrives.
            ActionOnSecondTick();
            Game.Gameplay.PlayGame();
            playersMatch = Game.Gameplay.GetMultiplayerPlayerDataList();
            // The local player is added to the same list as the bots so all of them are ranked
            // together.
            playersMatch.Add(playerData);
            GetSortedResultsMatch();
            matchBotEmulator.updateDataCallback = UpdateMatchTable; // in MatchBotEmulator.cs
            matchBotEmulator.StartMatchBotEmulator();
            GameServiceLocator.Sound.Play("window_show");
        }

        public override void OnHide()
        {
            base.OnHide();
            matchBotEmulator.StopMatchBotEmulator();
            matchTimer.StopMatchTimer(false);
            if(GameServiceLocator.Get<CharacterBehaviour>().GetStateAuto() != CharacterBehaviour.StateAuto.STOP)
                GameServiceLocator.Get<CharacterBehaviour>().ResetCharacter();
        }

        public void UpdateMatchTable()
        {
            GetSortedResultsMatch();
            
        }

        private void GetSortedResultsMatch()
        {
            // The local entry is refreshed from the current trip money before sorting, so the
            // player's position follows their earnings as the match goes on.
            playerData.NamePlayer = Game.Gameplay.GetPlayerName();
            playerData.MoneyEarned = Game.Gameplay.GetTripCounterMoney();
            playersMatch.Sort((x, y) => y.MoneyEarned.CompareTo(x.MoneyEarned));
            for (int i = 0; i < playersMatch.Count; i++)
            {
                // Rows are filled by position, so RowsTablePlayers needs at least as many rows as
                // there are players, and there must be no more than five players for EndingPlaces.
                RowsTablePlayers[i].text = EndingPlaces[i] + "[" + playersMatch[i].MoneyEarned.ToString() + "] " + playersMatch[i].NamePlayer;
            }
        }

        private void ActionOnSecondTick()
        {
            // Minutes and seconds are padded to two digits, so 1 minute 5 seconds shows as
            // "01:05".
            MatchTimerText.text = string.Format("{0:00}:{1:00}",matchTimer.GetMinutes(),matchTimer.GetSeconds());
        }

        /// <summary>
        /// The completion flag is not used, and any completion opens the finish screen.
        /// </summary>
        private void ActionOnTimerIsCompleted(bool timerIsCompleted)
        {
            GameServiceLocator.UI.Get<ScreenMatchFinish>().Show();
        }
    }
}
