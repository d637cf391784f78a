using System;
using UnityEngine;

namespace Sources
{
    /// <summary>
    /// A machine the player owns, saved in the garage. Only the serialized fields are saved; the
    /// prefab, sprite and drift affect come from the configured machine of the same receiving level.
    /// </summary>
    [Serializable]
    public class GarageMachineData
    {
        [SerializeField] int receivingLevel;
        [SerializeField] int profit;
        [SerializeField] int progressLevel;
        [SerializeField] bool upgradedByCards;

        public GarageMachineData(int receivingLevel, int profit, int progressLevel, bool upgradedByCards)
        {
            this.receivingLevel = receivingLevel;
            this.profit = profit;
            this.progressLevel = progressLevel;
            this.upgradedByCards = upgradedByCards;
        }

        public int GetReceivingLevel() {
            return receivingLevel;
        }

        public int GetProfit() {
            return profit;
        }

        public int GetProgressLevel() {
            return progressLevel;
        }

        public GameObject GetPrefab() {
            return GetConfig().GetPrefab();
        }

        public Sprite GetSprite() {
            return GetConfig().GetSprite();
        }

        public float GetDriftMachineAffect() {
            return GetConfig().GetDriftMachineAffect();
        }

        /// <summary>
        /// A card raises the progress level; each level adds a tenth of the configured profit, at
        /// least 1. Returns the profit added.
        /// </summary>
        public int ApplyCardLevels(int levels) {
            int addedProfit = levels * Mathf.Max(1, GetConfig().GetProfit() / 10);
            progressLevel += levels;
            profit += addedProfit;
            upgradedByCards = true;
            return addedProfit;
        }

        /// <summary>
        /// Throws when no level task presents a machine of this receiving level.
        /// </summary>
        MachineDataConfig GetConfig() {
            foreach (LevelTask task in Game.Config.LevelTask)
            {
                if (task.GetPresentCar() != null && task.GetPresentCar().GetReceivingLevel() == receivingLevel)
                {
                    return task.GetPresentCar();
                }
            }
            throw new InvalidOperationException("No machine config of receiving level " + receivingLevel);
        }
    }
}
