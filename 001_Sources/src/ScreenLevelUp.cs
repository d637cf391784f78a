/*
 * Runs the level-up screen. It grants one gift machine per newly reached level and fills the
 * labels with the last gift's details. Gifts are granted in GetLocalizedInfoNewLevel, after which
 * OnShow records the current level as received, so the same range of levels is not granted twice.
 * The rating window also opens once the player is at level 3 or above while the game is unrated.
 */
using GameFramework;
using GameFramework.Attributes;
using GameFramework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Sources
{
    public class ScreenLevelUp : ScreenBase
    {
        [FoldoutGroupEverything("Linsk UI elements")]
        [SerializeField] Text text_level_up_title       = null;
        [SerializeField] Text text_new_level_index      = null;
        [SerializeField] Text text_machine_received_title    = null;

        [SerializeField] Text text_new_car_in_garage_title  = null;
        [SerializeField] Text text_machine_level        = null;
        [SerializeField] Text text_machine_name         = null;

        [SerializeField] Image gift_machine_image      = null;

        [SerializeField] Text text_machine_profit_title = null;
        [SerializeField] Text text_machine_profit_value = null;

        [SerializeField] Text button_menu_title         = null;
        [SerializeField] Text button_garage_title       = null;

        //Show window
        public override void OnShow()
        {
            base.OnShow();
            
            if (Game.Session.GameRated == false && Game.Gameplay.GetPlayerLevel() >= 3) 
                GameServiceLocator.UI.Show<WindowGameRated>();

            GetLocalizedInfoNewLevel();
            // Must follow GetLocalizedInfoNewLevel, whose loop starts at the last received level;
            // in the other order, the loop would find no levels to grant.
            Game.Gameplay.SetLastReceivedLevelToCurrentLevelIndex();
            GameServiceLocator.Sound.Play("window_show");
            GameServiceLocator.Sound.Play("level_up");
        }
        //Hide window
        public override void OnHide()
        {
            base.OnHide();
        }
        //Get localized info new level
        private void GetLocalizedInfoNewLevel()
        {
            GarageMachineData giftMachine = null;
            // Each level from the last received one up to, but not including, the current one
            // yields its task's present car. With last received 2 and level 4, tasks 2 and 3 give
            // two machines, and only the last one is shown below.
            for(int i = Game.Gameplay.GetLastReceivedLevel(); i < Game.Gameplay.GetPlayerLevel(); i++)
            {
                MachineDataConfig presentMachineDifferentLevel = Game.Config.LevelTask[i].GetPresentCar();
                giftMachine = new GarageMachineData(presentMachineDifferentLevel.GetReceivingLevel(), 
                                                    presentMachineDifferentLevel.GetProfit(), 
                                                    0, false);
                // A gift goes into play while fewer than 4 machines are there, otherwise into the
                // garage while it holds fewer than 20. With both full, the gift is not added.
                if (Game.Session.garage.GetCountMachinesInGame() < 4) 
                    Game.Session.garage.AddMachineToGame(giftMachine);
                else if (Game.Session.garage.GetCountMachinesInGarage() < 20) 
                    Game.Session.garage.AddMachineToGarage(giftMachine);
            }
            text_level_up_title.text = "*"+ GameServiceLocator.Localization.Get("level_up_title") +"*";
            text_new_level_index.text = GameServiceLocator.Localization.Get("level_title") + Game.Gameplay.GetPlayerLevel() + GameServiceLocator.Localization.Get("received_title");
            text_machine_received_title.text = GameServiceLocator.Localization.Get("machine_received_title");
            text_new_car_in_garage_title.text = GameServiceLocator.Localization.Get("new_car_in_garage_title");
            text_machine_level.text = GameServiceLocator.Localization.Get("level_title") + giftMachine.GetProgressLevel();
            // The name key is built from the receiving level, so a machine received at level 5
            // reads the key machine_name_title_level_5.
            string levelMachineName = "machine_name_title_level_" + giftMachine.GetReceivingLevel();
            text_machine_name.text = GameServiceLocator.Localization.Get(levelMachineName);
            gift_machine_image.overrideSprite = giftMachine.GetSprite();
            text_machine_profit_title.text = GameServiceLocator.Localization.Get("profit_title");
            text_machine_profit_value.text = "$" + giftMachine.GetProfit();
            button_menu_title.text = GameServiceLocator.Localization.Get("menu_title");
            button_garage_title.text = GameServiceLocator.Localization.Get("garage_title");
        }
        public void OnClose()
        {
            GameServiceLocator.UI.Show<ScreenMainMenu>();
        }
        public void OnGarage()
        {
            GameServiceLocator.UI.Show<ScreenGarage>();
        }
    }
}
