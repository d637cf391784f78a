/*
 * Shows a sequence of reward cards as a stack of up to three visible cards that the player steps
 * through. ShowApplyingCard resets the buttons and sets up the first cards. Each OnNextCard spawns
 * the next card from the sequence while any remain, then fires onNextCardCallback, which every
 * spawned CardInfo uses to move one place forward. When the last card reaches the front, the next
 * buttons give way to pickup buttons. OnPickup then pushes the last card out and, after a short
 * delay, fires onCloseScreenCallback so every card destroys itself before the back screen is shown
 * or this screen hides.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using GameFramework;
using GameFramework.UI;

using GameFramework.Attributes;

namespace Sources
{
    public class ScreenApplyingCards : ScreenBase
    {
        [FoldoutGroupEverything("Linsk UI elements")]
        [SerializeField] RectTransform parentForSpawnCards;

        [SerializeField] GameObject sample_card;

        [SerializeField] Text text_reward_title;
        [SerializeField] Text text_next_button_title;
        [SerializeField] Text text_pickup_button_title;

        [SerializeField] Button button_next;
        [SerializeField] Button button_pickup;
        [SerializeField] Button button_background_next;
        [SerializeField] Button button_background_pickup;

        [FoldoutGroupEverything("Parameters for UI elements")]
        [Header("Gold card gradient color")]
        [SerializeField] Color gradient_gold_сard_сolor_start;
        [SerializeField] Color gradient_gold_сard_сolor_end;
        [SerializeField] Color gold_сard_сolor_footer;

        [Header("Rare card gradient color")]
        [SerializeField] Color gradient_rare_сard_сolor_start;
        [SerializeField] Color gradient_rare_сard_сolor_end;
        [SerializeField] Color rare_сard_сolor_footer;

        /// <summary>
        /// Screen to show again when closing; it is cleared after use, and when null the screen
        /// hides itself instead.
        /// </summary>
        ScreenBase backScreen;

        public delegate void OnNextCardCallback();
        public OnNextCardCallback onNextCardCallback;

        public delegate void OnCloseScreenCallback();
        public OnCloseScreenCallback onCloseScreenCallback;

        SequenceApplyingCards sequence;
        /// <summary>
        /// Counts OnNextCard calls since the last ShowApplyingCard, not cards spawned: values up to
        /// the sequence size spawn a card, larger ones only advance the stack.
        /// </summary>
        int currentIndexCard = 0;

        public override void OnShow()
        {
            base.OnShow();
            Game.Sound.Play("level_up");
        }

        public override void OnHide()
        {
            base.OnHide();
        }

        public override ScreenBase BackScreen()
        {
            return null;
        }

        /// <summary>
        /// An empty sequence leaves the screen shown with every button hidden and nothing spawned.
        /// </summary>
        public void ShowApplyingCard(SequenceApplyingCards sequence, ScreenBase backScreen)
        {
            this.backScreen = backScreen;
            Show();

            // All four buttons start hidden, and each branch below enables the pair it needs.
            button_next.SetActive(false);
            button_pickup.SetActive(false);
            button_background_next.SetActive(false);
            button_background_pickup.SetActive(false);

            if (sequence.GetSizeSequence() != 0)
            {
                text_reward_title.text = GameServiceLocator<DataOptions>.Localization.Get("reward_title");
                text_next_button_title.text = GameServiceLocator<DataOptions>.Localization.Get("next_title");
                text_pickup_button_title.text = GameServiceLocator<DataOptions>.Localization.Get("pickup_title");

                // Я вижу что кнопка все еще не нужна, но придется проверять хотя бы состояние этого триггера.
                button_background_pickup.interactable = true;
                button_pickup.interactable = true;

                this.sequence = sequence;
                currentIndexCard = 0;

                // With one card, three calls move it from position 4 to the front at 1. The third
                // call makes currentIndexCard 3, equal to size + 2, which leaves the pickup pair
                // showing.
                if (this.sequence.GetSizeSequence() == 1)
                {
                    button_pickup.SetActive(true);
                    button_background_pickup.SetActive(true);
                    OnNextCard();
                    OnNextCard();
                    OnNextCard();
                    return;
                }
                // With two cards, three calls spawn both, leaving the first at the front and the
                // second behind it. One more Next moves the second card forward and, at index 4 =
                // size + 2, switches to pickup.
                if (this.sequence.GetSizeSequence() == 2)
                {
                    button_next.SetActive(true);
                    button_background_next.SetActive(true);
                    OnNextCard();
                    OnNextCard();
                    OnNextCard();
                    return;
                }
                // With three or more cards, the loop spawns the first three at positions 1, 2 and
                // 3, and later Next presses spawn the rest one at a time at the back.
                button_next.SetActive(true);
                button_background_next.SetActive(true);
                for (int i = 0; i < this.sequence.GetSizeSequence() && i < 3; i++)
                {
                    OnNextCard();
                }
            }
        }

        /// <summary>
        /// Each new card becomes the first sibling, so it renders behind the cards spawned earlier.
        /// It subscribes before OnNextCard invokes the callback, so it moves to position 3 on that
        /// same call.
        /// </summary>
        CardInfo SetDataInfoCardFirstPass(int index)
        {
            var newCard = Instantiate(sample_card, parentForSpawnCards);    
            var newCardBehaviour = newCard.GetComponent<CardInfo>();
            var applyingCardData = sequence.GetApplyingCardDataOfIndex(index);
            SetDataInfoCardSecondPass(ref newCardBehaviour, ref applyingCardData);
            newCard.transform.SetAsFirstSibling();
            onNextCardCallback += newCardBehaviour.OnSwapeCard;
            onCloseScreenCallback += newCardBehaviour.RemoveCard;
            return newCardBehaviour;
        }

        /// <summary>
        /// Gold cards get the gold gradient and footer colours, and every other card type gets the
        /// rare ones.
        /// </summary>
        void SetDataInfoCardSecondPass(ref CardInfo cardInfoBehaviour, ref ApplyingCardData applyingCardData)
        {
            if (applyingCardData.GetCardType() == CardType.GOLD_CARD)
            {
                cardInfoBehaviour.gradient_background.StartColor = gradient_gold_сard_сolor_start;
                cardInfoBehaviour.gradient_background.EndColor = gradient_gold_сard_сolor_end;
                cardInfoBehaviour.footer.color = gold_сard_сolor_footer;
            }
            else 
            {
                cardInfoBehaviour.gradient_background.StartColor = gradient_rare_сard_сolor_start;
                cardInfoBehaviour.gradient_background.EndColor = gradient_rare_сard_сolor_end;
                cardInfoBehaviour.footer.color = rare_сard_сolor_footer;
            }

            // For example, a receiving level of 3 gives the key machine_name_title_level_3.
            var machine_name_title_locale = "machine_name_title_level_" + applyingCardData.GetCurrentReceivingLevelMachine();
            cardInfoBehaviour.text_level_up_value.text = "+" + applyingCardData.GetAddedProgressLevelMachine();
            cardInfoBehaviour.text_profit_up_value.text = "+" + applyingCardData.GetAddedProfitMachine() + "$";
            cardInfoBehaviour.text_level_machine_title.text = GameServiceLocator<DataOptions>.Localization.Get("level_title") + applyingCardData.GetCurrentProgressLevelMachine();
            cardInfoBehaviour.text_name_machine_title.text = GameServiceLocator<DataOptions>.Localization.Get(machine_name_title_locale);
            cardInfoBehaviour.machine_sprite.overrideSprite = applyingCardData.GetSpriteMachine();
            cardInfoBehaviour.text_machine_profit_title.text = GameServiceLocator<DataOptions>.Localization.Get("profit_title");
            cardInfoBehaviour.text_machine_profit_value.text = "$"+ applyingCardData.GetCurrentProfitMachine();
        }

        /// <summary>
        /// Example with three cards: calls 1–3 spawn cards 0–2, and call 4 hides card 0. Call 5
        /// hides card 1, brings card 2 to the front and, since 5 = 3 + 2, shows pickup. The pickup
        /// call 6 hides card 2.
        /// </summary>
        public void OnNextCard()
        {
            currentIndexCard++;
            if (currentIndexCard <= sequence.GetSizeSequence())
            {
                SetDataInfoCardFirstPass(currentIndexCard - 1);
                onNextCardCallback.Invoke();
                return;
            }
            onNextCardCallback.Invoke();
            // size + 2 is the call on which the last card, spawned on call size, reaches position
            // 1.
            if (currentIndexCard == sequence.GetSizeSequence() + 2)
            {
                button_background_next.SetActive(false);
                button_background_pickup.SetActive(true);
                button_next.SetActive(false);
                button_pickup.SetActive(true);
            }
        }

        /// <summary>
        /// The 0.3 second wait runs before the close callback, so cards are destroyed only after
        /// the delay.
        /// </summary>
        IEnumerator HideScreen()
        {
            yield return new WaitForSeconds(0.3f);
            onCloseScreenCallback.Invoke();
            if (backScreen != null)
            {
                backScreen.Show();
                backScreen = null;
            }
            else
            {
                Hide();
            }
        }

        /// <summary>
        /// Disabling the pickup buttons right away keeps a second press from starting another
        /// close.
        /// </summary>
        public void OnPickup()
        {
            OnNextCard();
            // Заблокировали кнопки
            button_background_pickup.interactable = false;
            button_pickup.interactable = false;
            StartCoroutine(HideScreen()); // Через время закрыли.
        }
    }
}
