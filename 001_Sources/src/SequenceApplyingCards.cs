/*
 * Ordered list of card data that ScreenApplyingCards reads by index.
 */
using System.Collections.Generic;

namespace Sources
{
    public class SequenceApplyingCards
    {
        List<ApplyingCardData> sequence = new List<ApplyingCardData>();

        /// <summary>
        /// Returns null for an index at or past the end, including on an empty list; a negative
        /// index passes the check and the list indexer throws.
        /// </summary>
        public ApplyingCardData GetApplyingCardDataOfIndex(int index) {
            if (sequence.Count > 0 && index < sequence.Count)
            {
                return sequence[index];
            }
            return null;
        }

        public void AddApplyingCardDataToSequence(ApplyingCardData cardData) {
            sequence.Add(cardData);
        }

        public int GetSizeSequence() {
            return sequence.Count;
        }
    }
}
