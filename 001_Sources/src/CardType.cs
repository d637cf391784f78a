/*
 * Card kinds: gold adds the configured level count, rare one level.
 */
namespace Sources
{
    public enum CardType
    {
        RARE_CARD = 0,
        GOLD_CARD = 1,
    }
}
