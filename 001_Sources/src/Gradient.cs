using UnityEngine;

namespace Sources
{
    /// <summary>
    /// The two colors of a card's background gradient, set per card type by ScreenApplyingCards.
    /// </summary>
    public class Gradient : MonoBehaviour
    {
        public Color StartColor = Color.white;
        public Color EndColor = Color.white;
    }
}
