/*
 * Drives one reward card in the stack shown by ScreenApplyingCards, which subscribes OnSwapeCard
 * and RemoveCard to its next-card and close callbacks when it spawns the card. Each next-card
 * event moves the card one place forward and plays the matching animation clip. The close event
 * unsubscribes the card and destroys its object.
 */
using UnityEngine;
using UnityEngine.UI;

using GameFramework;

namespace Sources
{
    public class CardInfo : MonoBehaviour
    {
        [SerializeField] Image transparent_back_panel;

        public enum CardAnimation
        {
            SHOW_FIRST_CARD,
            SHOW_SECOND_CARD,
            SHOW_THIRD_CARD,
            HIDE_CARD
        }

        /// <summary>
        /// Starts one past the last visible slot, so the next-card event that follows spawning
        /// takes the card from 4 to 3 and shows it at the back.
        /// </summary>
        public int positionInStack = 4;

        public Animation animation_card;
        public Gradient gradient_background;
        public Text text_level_up_value;
        public Text text_profit_up_value;
        public Text text_level_machine_title;
        public Text text_name_machine_title;
        public Image machine_sprite;
        public Text text_machine_profit_title;
        public Text text_machine_profit_value;
        public Image footer;

        /// <summary>
        /// Decrements first, then maps 3, 2 and 1 to the third, second and first show clips and 0
        /// to the hide clip; further events make the count negative and play no clip.
        /// </summary>
        public void OnSwapeCard() {
            positionInStack--;
            if (positionInStack == 3) {
                PlayCardAnimation(CardAnimation.SHOW_THIRD_CARD);
            }
            if (positionInStack == 2) {
                PlayCardAnimation(CardAnimation.SHOW_SECOND_CARD);
            }
            if (positionInStack == 1) {
                PlayCardAnimation(CardAnimation.SHOW_FIRST_CARD);
            }
            if (positionInStack == 0) {
                PlayCardAnimation(CardAnimation.HIDE_CARD);
            }
        }

        /// <summary>
        /// Both handlers are unsubscribed before the object is destroyed, so later callback
        /// invocations don't reach a destroyed card. Removing itself from onCloseScreenCallback
        /// while that delegate is being invoked doesn't change the running invocation, since
        /// delegates are immutable.
        /// </summary>
        public void RemoveCard() {
            GameServiceLocator<DataOptions>.UI.Get<ScreenApplyingCards>().onNextCardCallback -= OnSwapeCard;
            GameServiceLocator<DataOptions>.UI.Get<ScreenApplyingCards>().onCloseScreenCallback -= RemoveCard;
            Destroy(gameObject);
        }

        /// <summary>
        /// The clip names must match clips on animation_card.
        /// </summary>
        public void PlayCardAnimation(CardAnimation cardAnimation) {
            if (cardAnimation == CardAnimation.HIDE_CARD) {
                animation_card.Play("hide_card");
                return;
            }
            if (cardAnimation == CardAnimation.SHOW_THIRD_CARD) {
                animation_card.Play("show_third_card");
                return;
            }
            if (cardAnimation == CardAnimation.SHOW_SECOND_CARD) {
                animation_card.Play("show_second_card");
                return;
            }
            if (cardAnimation == CardAnimation.SHOW_FIRST_CARD) {
                animation_card.Play("show_first_card");
                return;
            }
        }

    }
}
