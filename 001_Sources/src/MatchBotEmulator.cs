/*
 * Simulates opponents during a match. Once started, it registers for per-second ticks. Each tick
 * picks a random entry other than the main player from the shared player list and adds or removes
 * money for it. It then invokes updateDataCallback so the caller can refresh its view.
 */
using System.Collections.Generic;
using GameFramework;
using UnityEngine;

namespace Sources
{
    public class MatchBotEmulator : ISecondsTick
    {
        enum BotParkingState
        {
            BAD, NORMAL, PERFECTO
        }
        public delegate void UpdateDataCallback();
        public UpdateDataCallback updateDataCallback;

        string playerName;

        List<MultiplayerPlayerData> multiplayerPlayersData;

        /// <summary>
        /// Stores the list reference, so changes made by the ticks show up in the caller's list.
        /// </summary>
        public MatchBotEmulator(string mainPlayerName, ref List<MultiplayerPlayerData> multiplayerPlayers)
        {
            playerName = mainPlayerName;
            multiplayerPlayersData = multiplayerPlayers;
        }

        public void StartMatchBotEmulator()
        {
            GameServiceLocator<DataOptions>.Ticks.Add(this);
        }

        public void StopMatchBotEmulator()
        {
            GameServiceLocator<DataOptions>.Ticks.Remove(this);
        }

        /// <summary>
        /// Needs at least one entry whose name differs from the main player, otherwise the
        /// selection loop never ends; an empty list makes the indexing throw.
        /// </summary>
        public void OnSecondsTick(float seconds)
        {
            var skipUpdate = false;
            var indexPlayer = 0;
            while (!skipUpdate)
            {
                // формула для выборки случайного индекса бота
                indexPlayer = Random.Range(0, multiplayerPlayersData.Count);
                if (multiplayerPlayersData[indexPlayer].NamePlayer != playerName)
                {
                    skipUpdate = true;
                }
            }

            // условие для выбора случайной парковки грузовичка
            if (Random.Range(0, Game.Config.BotsComplexityFactor) >= 2)
            {
                // Random.Range with ints excludes the upper bound, so with a factor of 5 the roll
                // is 0..4 and succeeds on 2, 3 or 4, three times in five. This draw yields 1 or 2,
                // so a success adds 20 or 40.
                int moneyEearned = Random.Range(1, 3);
                multiplayerPlayersData[indexPlayer].MoneyEarned += moneyEearned * 20;
            }
            else
            {
                // Условие не прошло, значит бот получил штраф
                multiplayerPlayersData[indexPlayer].MoneyEarned -= 20;
                // Clamps at zero so a penalty never leaves a negative balance; for example, 10
                // minus 20 becomes 0.
                if (multiplayerPlayersData[indexPlayer].MoneyEarned < 0)
                {
                    multiplayerPlayersData[indexPlayer].MoneyEarned = 0;
                }
            }

            updateDataCallback.Invoke();
        }
    }
}
