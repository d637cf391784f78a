/*
 * Kind of reward a DailyBonus gives: money or gold card.
 */
namespace Sources
{
    public enum DailyBonusType
    {
        MONEY = 0,
        GOLD_CARD = 1,
    }
}
