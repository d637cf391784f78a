/*
 * Runs the game-over screen. When shown, it fills every label from localization and gameplay
 * counters, sets the level progress slider, enables the rewarded-ad button only if an ad is ready,
 * and shows an interstitial. A rewarded ad goes through a callback built in OnShow, and on success
 * it doubles the trip money and redraws that total. Restart clears trip progress before
 * continuing, and the life button continues with trip progress kept. Close resets gameplay and
 * opens the level-up screen when a level is still unclaimed, or the main menu otherwise.
 */
using GameFramework;
using GameFramework.Attributes;
using GameFramework.Modules;
using GameFramework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Sources
{
    public class ScreenGameOver : ScreenBase
    {
        [FoldoutGroupEverything("Linsk UI elements")]
        [SerializeField] Text game_over_title           = null;
        [SerializeField] Text progress_level_title      = null;
        [SerializeField] Text current_player_level_value= null;
        [SerializeField] Text target_parked_cars_to_level_up_value = null;
        [SerializeField] Text amount_parked_cars_value  = null;
        [SerializeField] Text machines_parked_title     = null;
        [SerializeField] Text double_coins_button_title = null;
        [SerializeField] Text restart_button_title      = null;
        [SerializeField] Text TotalParkedCarsInTrip     = null;
        [SerializeField] Text TotalParkedCarsInTripValue= null;
        [SerializeField] Text TotalMoneyInTrip          = null;
        [SerializeField] Text TotalMoneyInTripValue     = null;
        [SerializeField] Slider FinalLevelProgressToLevelUpSlider;
        [SerializeField] Text InfoAmountParkedCars = null;
        [SerializeField] Button ButtonADS = null;

        /// <summary>
        /// Built in OnShow and handed to the ad service by OnDoubleScores, so it stays null until
        /// the screen has been shown once.
        /// </summary>
        private RewardedAdsCallback callback;

        //Show screen
        public override void OnShow()
        {
            base.OnShow();
            LocalizationUpdate();
            SetLevelProgressToLevelUp();
            SetInfoLevelParkedCars();
            SetAmountParkedCarsInTrip();
            SetTotalMoneyInTrip();
            callback = new RewardedAdsCallback(AdsCallback);
            // The button state is set on every show, so the disabled state left by AdsCallback on
            // a previous showing does not carry over.
            if (GameServiceLocator.Ads.IsRewardedReady()) ButtonADS.interactable = true;
            else ButtonADS.interactable = false;
            GameServiceLocator.Sound.Play("window_show");
            GameServiceLocator.Ads.ShowInterstitial();
        }
        //Localization update
        private void LocalizationUpdate()
        {
            game_over_title.text            = GameServiceLocator.Localization.Get("game_over_title");
            progress_level_title.text       = GameServiceLocator.Localization.Get("progress_level_title");
            current_player_level_value.text = "*" + GameServiceLocator.Localization.Get("level_title") + Game.Gameplay.GetPlayerLevel() + "*";
            // Levels at or past the number of configured tasks have no next target, so the parked
            // count itself is shown in its place. With 10 tasks and player level 10, the else
            // branch runs.
            if (Game.Gameplay.GetPlayerLevel() < Game.Config.LevelTask.Count)
            target_parked_cars_to_level_up_value.text = GameServiceLocator.Localization.Get("to_up_title") + Game.Gameplay.GetAmountTargetMachinesToLevelUp();
            else target_parked_cars_to_level_up_value.text = GameServiceLocator.Localization.Get("to_up_title") + Game.Gameplay.GetGameAmountParkedCars();
            amount_parked_cars_value.text   = GameServiceLocator.Localization.Get("amount_title") + Game.Gameplay.GetGameAmountParkedCars();
            machines_parked_title.text      = GameServiceLocator.Localization.Get("machines_parked_title");
            double_coins_button_title.text  = GameServiceLocator.Localization.Get("double_coins_title");
            restart_button_title.text       = GameServiceLocator.Localization.Get("restart_title");
            
        }
        //Ads callback
        private void AdsCallback(bool succes, int value)
        {
            if (succes) //If handle ads is success
            {
                // On success, money is doubled through the Gameplay service, and the trip total is
                // redrawn so it shows the new amount.
                GameServiceLocator.Get<Gameplay>().DoubleMoney();
                SetTotalMoneyInTrip();
            }
            // Runs on failure too, so only one rewarded request is allowed per showing, until
            // OnShow checks readiness again.
            ButtonADS.interactable = false;
        }
        
        //Hide screen
        public override void OnHide()
        {
            base.OnHide();
            // The player's speed change is undone whenever the screen closes, whichever button
            // closed it.
            Game.Gameplay.ResetPlayerDeltaSpeed();
        }
        //Get/Set level progress
        private void SetLevelProgressToLevelUp()
        {
            FinalLevelProgressToLevelUpSlider.value = Game.Gameplay.GetProgressInPercentRatioToLevelUp();
        }
        //Set info current level parked cars
        private void SetInfoLevelParkedCars()
        {
            // Reads as parked/target, such as 7/12. Once the level passes the last task, it reads
            // parked/parked, such as 30/30.
            if (Game.Gameplay.GetPlayerLevel() < Game.Config.LevelTask.Count)
            InfoAmountParkedCars.text = Game.Gameplay.GetGameAmountParkedCars() + "/" + Game.Gameplay.GetAmountTargetMachinesToLevelUp();
            else InfoAmountParkedCars.text = Game.Gameplay.GetGameAmountParkedCars() + "/" + Game.Gameplay.GetGameAmountParkedCars();
        }
        //Set amount parked cars in trip
        private void SetAmountParkedCarsInTrip()
        {
            TotalParkedCarsInTrip.text         = GameServiceLocator.Localization.Get("cars_parked_title");
            TotalParkedCarsInTripValue.text    = Game.Gameplay.GetTripCounterParkedCars().ToString();
        }
        //Set total money in trip
        private void SetTotalMoneyInTrip()
        {
            TotalMoneyInTrip.text              = GameServiceLocator.Localization.Get("money_earned_title");
            // Called again from AdsCallback, so the doubled amount is re-read after DoubleMoney.
            TotalMoneyInTripValue.text         = Game.Gameplay.GetTripCounterMoney() + "$";
        }
        
        //Get Scores
        public void OnDoubleScores()
        {
            GameServiceLocator.Ads.ShowRewarded(callback);
        }
        //Get Life
        public void GetLifeForAdvertising()
        {
            // Continues the run without ResetProgressInTripForRestart, so the trip counters carry
            // on from where they stood.
            Game.Gameplay.ContinueGame();
            GameServiceLocator.UI.Show<ScreenGame>();
        }
        //Restart
        public void OnRestart()
        {
            // Trip progress is cleared before ContinueGame, so the resumed run starts its trip
            // counters afresh.
            Game.Gameplay.ResetProgressInTripForRestart();
            Game.Gameplay.ContinueGame();
            GameServiceLocator.UI.Show<ScreenGame>();
        }
        //Close button
        public void OnClose()
        {
            Game.Gameplay.RestartAllGameplayBehaviours();
            // ScreenLevelUp.OnShow grants gifts for each level from the last received one up to
            // the current one, then stores the current level, so a gap here means gifts are
            // unclaimed. With last received 3 and level 5, the level-up screen opens, and a later
            // close goes to the menu.
            if (Game.Gameplay.GetLastReceivedLevel() != Game.Gameplay.GetPlayerLevel())
            {
                GameServiceLocator.UI.Get<ScreenLevelUp>().Show();
            }
            else GameServiceLocator.UI.Show<ScreenMainMenu>();
        }
    }
}
