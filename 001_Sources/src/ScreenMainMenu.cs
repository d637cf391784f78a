/*
 * Runs the main menu. Each show puts gameplay back into single-player waiting mode, clears
 * skidmarks, fills the labels and syncs the free-gift icon with the notification messenger. The
 * icon follows two messenger events that are subscribed in OnShow and unsubscribed in OnHide, so
 * handlers do not stack as long as shows and hides alternate. Buttons open the shop, garage,
 * settings, game and player-search screens, and Back quits the application.
 */
using GameFramework;
using GameFramework.Attributes;
using GameFramework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Sources
{
    public class ScreenMainMenu : ScreenBase
    {
        [FoldoutGroupEverything("Linsk UI elements")]
        [SerializeField] Text current_player_level_value = null;
        [SerializeField] Text target_parked_cars_to_level_up_value = null;
        [SerializeField] Text amount_parked_cars_value = null;
        [SerializeField] Text machines_parked_title = null;
        [SerializeField] Text singleplayer_button_title = null;
        [SerializeField] Text multiplayer_button_title = null;
        [SerializeField] Text garage_button_title = null;
        [SerializeField] Image gift_sprite = null;


        //Show screen
        public override void OnShow()
        {
            base.OnShow();
            // Single-player mode is set on every show, so any mode left from an earlier run is
            // replaced before either play button is pressed.
            Game.Gameplay.SetGameMode(GameMode.SINGLEPLAYER);
            Game.Gameplay.WaitingGame();
            Game.Gameplay.GetCharacterBehaviour().DestroySkidmarks();
            LocalizationUpdate();
            // The icon is set from the current state first, since the events below only report
            // later changes.
            if (Game.NotificationMessenger.FreeGiftIsAvalaible()) gift_sprite.SetActive(true);
            else gift_sprite.SetActive(false);
            Game.NotificationMessenger.OnFreeGiftIsAvalaibleActionCallback += ActivateGiftIcon;
            Game.NotificationMessenger.OnTakeGiftActionCallback += DeactivateGiftIcon;
            GameServiceLocator.Sound.Play("window_show");
        }
        //Hide screen
        public override void OnHide()
        {
            base.OnHide();
            // Removes the same handlers added in OnShow, so a hidden menu no longer reacts to gift
            // events.
            Game.NotificationMessenger.OnFreeGiftIsAvalaibleActionCallback -= ActivateGiftIcon;
            Game.NotificationMessenger.OnTakeGiftActionCallback -= DeactivateGiftIcon;
        }
        //Back event button
        public override ScreenBase BackScreen()
        {
            // Quits instead of going to another screen, and returns null because there is no
            // screen to go back to.
            OnCloseGame();
            return null;
        }
        //Close app
        void OnCloseGame()
        {
            Application.Quit();
        }
        //Gift icon visibility
        private void ActivateGiftIcon()
        {
            gift_sprite.SetActive(true);
        }
        private void DeactivateGiftIcon()
        {
            gift_sprite.SetActive(false);
        }
        //Localization update
        private void LocalizationUpdate()
        {
            current_player_level_value.text                 = "*" + GameServiceLocator.Localization.Get("level_title") + Game.Gameplay.GetPlayerLevel() + "*";
            // Past the last configured task, the parked count stands in as the target, as on the
            // game-over screen.
            if (Game.Gameplay.GetPlayerLevel() < Game.Config.LevelTask.Count)
                target_parked_cars_to_level_up_value.text = GameServiceLocator.Localization.Get("to_up_title") + Game.Gameplay.GetAmountTargetMachinesToLevelUp();
            else target_parked_cars_to_level_up_value.text = GameServiceLocator.Localization.Get("to_up_title") + Game.Gameplay.GetGameAmountParkedCars();
            amount_parked_cars_value.text                   = GameServiceLocator.Localization.Get("amount_title") + Game.Gameplay.GetGameAmountParkedCars();
            machines_parked_title.text                      = GameServiceLocator.Localization.Get("machines_parked_title");
            singleplayer_button_title.text                  = GameServiceLocator.Localization.Get("singleplayer_title");
            multiplayer_button_title.text                   = GameServiceLocator.Localization.Get("multiplayer_title");
            garage_button_title.text                        = GameServiceLocator.Localization.Get("garage_title");
        }

        //Button shop action 
        public void OnButtonShop()
        {
            GameServiceLocator.UI.Show<ScreenShop>();
        }
        //Button garage action 
        public void OnButtonGarage()
        {
            GameServiceLocator.UI.Show<ScreenGarage>();
        }
        //Set visible setting window
        public void OnButtonSettings()
        {
            GameServiceLocator.UI.Show<ScreenSettings>();
        }

        //Button play game action singleplayer
        public void OnButtonPlaySingleplayerGame()
        {
            GameServiceLocator.UI.Show<ScreenGame>();
        }
        //Button play game action multiplayer
        public void OnButtonPlayMultiplayerGame()
        {
            GameServiceLocator.UI.Show<ScreenSearchPlayers>();
        }

        //Add money
        public void OnAddMoney()
        {
            // Adds a fixed 1000 through AddMoney on each press.
            Game.Gameplay.AddMoney(1000);
        }
    }
}
