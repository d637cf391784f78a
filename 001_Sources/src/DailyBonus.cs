/*
 * One daily reward set in the inspector: its kind, money amount and sprite. These are kept in
 * private serialized fields and read only through the getters.
 */
using System;
using UnityEngine;

namespace Sources
{
    [Serializable]
    public class DailyBonus
    {
        [SerializeField] DailyBonusType BonusType;
        [SerializeField] int MoneyBonus;
        [SerializeField] Sprite SpriteBonus;

        public DailyBonusType GetBonusType() {
            return BonusType;
        }

        public int GetMoneyBonus() {
            return MoneyBonus;
        }

        public Sprite GetSpriteBonus() {
            return SpriteBonus;
        }
    }
}
