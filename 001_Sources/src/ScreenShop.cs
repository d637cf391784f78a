/*
 * Runs the card shop. Two card packs are sold through the store service, two more are bought with
 * in-game money, and one free card is given after a rewarded ad. On show the screen localizes its
 * labels and shows the money balance. It subscribes to free-gift events and enables or disables
 * each buy button from gift availability and the 1250 and 2000 money thresholds. Store purchases
 * show a waiting panel, which closes when the purchase completes or is cancelled, while any other
 * failure shows an error for two seconds. Cards gained by any route are shown through
 * ScreenApplyingCards, with this screen passed along.
 */
using GameFramework.UI;
using UnityEngine.UI;
using UnityEngine;
using GameFramework;
using GameFramework.Attributes;
using System.Collections;
using GameFramework.Modules;

namespace Sources
{
    public class ScreenShop : ScreenBase
    {
        #region Linsk UI elements
        [FoldoutGroupEverything("Linsk UI elements")]
        [SerializeField] private GameObject back_black_transparent_panel;
        [SerializeField] private Text description_info_text;
        [Space(15)]
        [SerializeField] private Text shop_title;
        [SerializeField] private Text money_amount;
        [Space(10)]
        [SerializeField] private Text card_title_1;
        [SerializeField] private Text button_buy_1;
        [Space(10)]
        [SerializeField] private Text card_title_2;
        [SerializeField] private Text button_buy_2;
        [Space(10)]
        [SerializeField] private Text card_title_3;
        [SerializeField] private Text button_buy_3;
        [SerializeField] private Button buttonBuy_3;
        [Space(10)]
        [SerializeField] private Text card_title_4;
        [SerializeField] private Text button_buy_4;
        [SerializeField] private Button buttonBuy_4;
        [Space(10)]
        [SerializeField] private Text free_title_5;
        [SerializeField] private Text button_buy_5;
        [SerializeField] private Button buttonBuy_5;
        #endregion
        /// <summary>
        /// Set on the first show so the store purchase handlers are subscribed only once. They stay
        /// subscribed while the screen is hidden, because OnHide does not remove them.
        /// </summary>
        private bool callbacksInitialized;

        public override void OnShow()
        {
            base.OnShow();
            LoadLocalizedInfo();
            GetMoneyInfo();
            // These two gift handlers are added on every show and removed in OnHide, so the
            // free-gift button only follows gift events while the shop is visible.
            Game.NotificationMessenger.OnFreeGiftIsAvalaibleActionCallback += ActivateFreeGiftButton;
            Game.NotificationMessenger.OnTakeGiftActionCallback += DeactivateFreeGiftButton;
            if (Game.NotificationMessenger.FreeGiftIsAvalaible())
                buttonBuy_5.interactable = true;
            else
                buttonBuy_5.interactable = false;
            // The thresholds match the fixed price labels of 1250$ and 2000$. With a balance of
            // 1500, button 3 is enabled and button 4 is disabled.
            if (Game.Gameplay.GetGameAmountMoney() < 1250)
                buttonBuy_3.interactable = false;
            else
                buttonBuy_3.interactable = true;
            if (Game.Gameplay.GetGameAmountMoney() < 2000)
                buttonBuy_4.interactable = false;
            else
                buttonBuy_4.interactable = true;
            if (!callbacksInitialized)
            {
                callbacksInitialized = true;
                GameServiceLocator.Store.OnPurchaseComplete += PurchasingIsComplete;
                GameServiceLocator.Store.OnPurchaseFailed += PurchasingIsFailed;
            }
            GameServiceLocator.Sound.Play("window_show");
        }

        private void ActivateFreeGiftButton()
        {
            buttonBuy_5.interactable = true;
        }

        private void DeactivateFreeGiftButton()
        {
            buttonBuy_5.interactable = false;
        }

        public override void OnHide()
        {
            base.OnHide();
            Game.NotificationMessenger.OnFreeGiftIsAvalaibleActionCallback -= ActivateFreeGiftButton;
            Game.NotificationMessenger.OnTakeGiftActionCallback -= DeactivateFreeGiftButton;
        }

        public override ScreenBase BackScreen()
        {
            return null;
        }

        public void OnClose()
        {
            GameServiceLocator.UI.Show<ScreenMainMenu>();
        }

        public void LoadLocalizedInfo()
        {
            shop_title.text = GameServiceLocator.Localization.Get("shop_title");
            // The real-money pack titles take their card count from the store product's value,
            // while the money packs use fixed "10" and "30", which match the counts passed to
            // ApplySetCard.
            card_title_1.text = GameServiceLocator.Store.GetProduct("little_set_cards").value + " " + GameServiceLocator.Localization.Get("cards_title");
            button_buy_1.text = GameServiceLocator.Localization.Get("buy_title");
            card_title_2.text = GameServiceLocator.Store.GetProduct("big_set_cards").value + " " + GameServiceLocator.Localization.Get("cards_title");
            button_buy_2.text = GameServiceLocator.Localization.Get("buy_title");
            card_title_3.text = "10 " + GameServiceLocator.Localization.Get("cards_title");
            card_title_4.text = "30 " + GameServiceLocator.Localization.Get("cards_title");
            button_buy_3.text = "1250$";
            button_buy_4.text = "2000$";
            free_title_5.text = GameServiceLocator.Localization.Get("free_title");
            button_buy_5.text = GameServiceLocator.Localization.Get("take_title");
        }

        public void GetMoneyInfo()
        {
            money_amount.text = Game.Gameplay.GetGameAmountMoney().ToString() + "$";
        }

        public void OnPayBigSetCard()
        {
            // The result arrives later through PurchasingIsComplete or PurchasingIsFailed, and
            // until then the waiting panel stays up.
            GameServiceLocator.Store.Purchase("big_set_cards");
            ShowInfoShop(MessageTypeInfoShop.WAITING_PLEASE);
        }

        public void OnPayLittleSetCard()
        {
            GameServiceLocator.Store.Purchase("little_set_cards");
            ShowInfoShop(MessageTypeInfoShop.WAITING_PLEASE);
        }

        private void PurchasingIsComplete(StoreProduct product)
        {
            // Both known products apply the product's card value the same way. Any other product
            // name only closes the panel.
            if (product.name == "big_set_cards")
            {
                GameServiceLocator.UI.Get<ScreenApplyingCards>().ShowApplyingCard(Game.Gameplay.ApplySetCard(product.value), this);
            }
            if (product.name == "little_set_cards")
            {
                GameServiceLocator.UI.Get<ScreenApplyingCards>().ShowApplyingCard(Game.Gameplay.ApplySetCard(product.value), this);
            }
            // The panel is closed after the cards are applied, on every completion.
            HideBackBlackTransparentPanel(); // HideInfoShop.
        }

        private void PurchasingIsFailed(StoreProduct product, StoreFailuerReason reason)
        {
            // A cancelled payment closes the waiting panel with no error shown.
            if (reason.canceled)// if user canceled the payment operation to nothing.
            {
                HideBackBlackTransparentPanel();
                return;
            }
            // Any failure that is not a cancel shows the error text, which ShowInfoShop hides
            // again after two seconds.
            ShowInfoShop(MessageTypeInfoShop.UNKNOWN_ERROR);
        }

        /// <summary>
        /// The two kinds of message the shop overlay can show.
        /// </summary>
        public enum MessageTypeInfoShop
        {
            WAITING_PLEASE,
            UNKNOWN_ERROR
        }

        /// <summary>
        /// The 30-card pack is bought with buttonBuy_4, which this handler disables once the money
        /// left is below its price.
        /// </summary>
        public void OnPayBigSetCardForMoney(int cost)
        {
            // The cost comes from the caller. Money is taken only when the balance covers it, then
            // 30 cards are applied and the balance label refreshed. For example, a balance of 2500
            // at cost 2000 leaves 500.
            if (Game.Gameplay.GetGameAmountMoney() >= cost)
            {
                Game.Gameplay.MinusMoney(cost);
                GameServiceLocator.UI.Get<ScreenApplyingCards>().ShowApplyingCard(Game.Gameplay.ApplySetCard(30), this);
                GetMoneyInfo();
            }
            // This check runs whether or not a purchase happened, so the 500 left in the example
            // disables the button.
            if (Game.Gameplay.GetGameAmountMoney() < cost)
                buttonBuy_4.interactable = false;
        }

        public void OnPayLittleSetCardForMoney(int cost)
        {
            // Same flow for 10 cards. A balance of exactly 1250 at cost 1250 drops to 0, which
            // then disables buttonBuy_3.
            if (Game.Gameplay.GetGameAmountMoney() >= cost)
            {
                Game.Gameplay.MinusMoney(cost);
                GameServiceLocator.UI.Get<ScreenApplyingCards>().ShowApplyingCard(Game.Gameplay.ApplySetCard(10), this);
                GetMoneyInfo();
            }
            if (Game.Gameplay.GetGameAmountMoney() < cost)
                buttonBuy_3.interactable = false;
        }

        public void OnGetFreeCard()
        {
            // The ad result comes back through AdsCallback.
            var callback = new RewardedAdsCallback(AdsCallback);
            GameServiceLocator.Ads.ShowRewarded(callback);
        }

        private void AdsCallback(bool succes, int value)
        {
            // Only a successful ad grants anything, and the reward value passed in is ignored in
            // favour of a single card from ApplyCard.
            if (succes)
            {
                Game.NotificationMessenger.OnTakeGiftAction(); // this needs the ActivateFreeGiftButton and DeactivateFreeGiftButton methods call.
                GameServiceLocator.UI.Get<ScreenApplyingCards>().ShowApplyingCard(Game.Gameplay.ApplyCard(), this);
            }
        }

        public void ShowInfoShop(MessageTypeInfoShop messageType)
        {
            // The waiting message has no timer and stays until a purchase callback hides the
            // panel. The error message schedules its own hide.
            if (messageType == MessageTypeInfoShop.WAITING_PLEASE)
            {
                description_info_text.text = GameServiceLocator.Localization.Get("please_wait_title");
            }

            if (messageType == MessageTypeInfoShop.UNKNOWN_ERROR)
            {
                description_info_text.text = GameServiceLocator.Localization.Get("unknown_error_title");
                StartCoroutine(HideWindow());
            }
            // The overlay is shown after its text is set, for both message types.
            ShowBackBlackTransparentPanel();
        }

        private void ShowBackBlackTransparentPanel() // Purchase agreement window.
        {
            back_black_transparent_panel.SetActive(true);
        }

        private void HideBackBlackTransparentPanel() // Purchase agreement window.
        {
            back_black_transparent_panel.SetActive(false);
        }

        /// <summary>
        /// Started only for the error message. After two seconds it closes the overlay, whatever is
        /// showing by then.
        /// </summary>
        public IEnumerator HideWindow()
        {
            yield return new WaitForSeconds(2);// time for user action visual control (new UI design)
            HideBackBlackTransparentPanel();
        }
    }
}
