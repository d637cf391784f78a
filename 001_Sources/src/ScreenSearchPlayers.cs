/*
 * Plays a mock opponent search before a multiplayer match. On show it sets multiplayer mode,
 * clears every slot, puts the local player's name in place with its check on and writes the rival
 * names into the rival slots in list order. A coroutine then turns on one rival's check at a time
 * in shuffled slot order. Once every rival is checked, the multiplayer game screen opens. Hiding
 * clears the slots and stops the coroutine, and index counts the checked rivals from zero on each
 * show.
 */
using GameFramework.UI;
using UnityEngine.UI;
using UnityEngine;
using GameFramework;
using GameFramework.Attributes;
using System.Collections.Generic;
using Extentions;

namespace Sources
{

    /// <summary>
    /// One slot in the search list: a check mark image and a name text.
    /// </summary>
    [System.Serializable]
    public class PlayerInfoUIObject
    {
        public Image Check;
        public Text NamePlayer;
    }

    public class ScreenSearchPlayers : ScreenBase
    {
        #region Linsk UI elements
        [FoldoutGroupEverything("Linsk UI elements")]
        [SerializeField] private Text search_player_title;
        [SerializeField] PlayerInfoUIObject CurrentPlayerInfoUIObject = new PlayerInfoUIObject();
        [SerializeField] List<PlayerInfoUIObject> RivalsPlayerInfoUIObjects = new List<PlayerInfoUIObject>();
        #endregion
        /// <summary>
        /// The player list is fetched on the first show only, and later shows reuse the same list.
        /// </summary>
        private List<MultiplayerPlayerData> playersInfo;
        private int index;
        /// <summary>
        /// A permutation of rival slot positions that sets the order in which check marks appear.
        /// </summary>
        List<int> shufflingIndexes = new List<int>();

        public override void OnShow()
        {
            base.OnShow();
            if (playersInfo == null)
                playersInfo = Game.Gameplay.GetMultiplayerPlayerDataList();
            Game.Gameplay.SetGameMode(GameMode.MULTIPLAYER);
            // The counter is reset so a new search starts again from the first rival.
            index = 0;
            LocalizationUpdate();
            ResetScreen();
            GetDataInfoForScreen();
            GameServiceLocator.Sound.Play("window_show");
        }

        public override void OnHide()
        {
            base.OnHide();
            ResetScreen();
            // Stops the running search.
            StopAllCoroutines();
        }

        private void LocalizationUpdate()
        {
            search_player_title.text = GameServiceLocator.Localization.Get("search_players_title");
        }

        private void ShiffleIndexesOfRivalsPlayerInfoUIObjects()
        {
            // The list is filled with 0 to 3 only on the first call, and later calls reshuffle
            // those same four values, so the order covers four rival slots.
            if(shufflingIndexes.Count == 0)
                for (int i = 0; i < 4/*default num of RivalsPlayerInfoUIObjects*/; i++)
                {
                    shufflingIndexes.Add(i);
                }
            if (shufflingIndexes.Count != 0)
                ListExtensions.Shuffle(shufflingIndexes);
        }

        private void ResetScreen()
        {
            CurrentPlayerInfoUIObject.Check.enabled = false;
            CurrentPlayerInfoUIObject.NamePlayer.text = "";
            for (int i = 0; i < RivalsPlayerInfoUIObjects.Count; i++)
            {
                RivalsPlayerInfoUIObjects[i].Check.enabled = false;
                RivalsPlayerInfoUIObjects[i].NamePlayer.text = "";
            }
        }

        private void GetDataInfoForScreen()
        {
            ShiffleIndexesOfRivalsPlayerInfoUIObjects();
            GetDataInfoPlayer();
            GetDataInfoRivalsPlayer();
            StartCoroutine(SearchPlayerSetCheck());
        }

        private void GetDataInfoPlayer()
        {
            CurrentPlayerInfoUIObject.Check.enabled = true;
            CurrentPlayerInfoUIObject.NamePlayer.text = Game.Gameplay.GetPlayerName();
        }

        private void GetDataInfoRivalsPlayer()
        {
            // Names are written by list position, so there must be no more players than rival
            // slots.
            for (int i = 0; i < playersInfo.Count; i++)
            {
                RivalsPlayerInfoUIObjects[i].NamePlayer.text = playersInfo[i].NamePlayer;
            }
        }

        /// <summary>
        /// Each step waits 0.4 seconds, checks one slot, waits 0.2 seconds and then starts a fresh
        /// copy of itself. With four rivals the game screen opens after about 2.4 seconds.
        /// </summary>
        private System.Collections.IEnumerator SearchPlayerSetCheck()
        {
            // Once every rival is checked the match screen opens and the search ends.
            if(index == playersInfo.Count)
            {
                GameServiceLocator.UI.Show<ScreenMultiplayerGame>();
                yield break;
            }
            yield return new WaitForSeconds(0.4f);
            // The slot is picked through the shuffled list, so the checks light up in random order
            // while the names stay in list order.
            RivalsPlayerInfoUIObjects[shufflingIndexes[index]].Check.enabled = true;
            index++;
            yield return new WaitForSeconds(0.2f);
            StartCoroutine(SearchPlayerSetCheck());
        }

        public void OnClose()
        {
            GameServiceLocator.UI.Show<ScreenMainMenu>();
        }
    }
}
