/*
 * Runs the daily-bonus window. On show it fetches the daily bonus controller once, then fills one
 * UI element per configured bonus with localized texts, a sprite and a claim button or completed
 * check chosen from the consecutive-day count. A claim press goes to OnClaimBonus, which marks
 * that slot done and pays money or opens the card-applying screen. On hide it moves on to
 * ScreenLevelUp when the last received level differs from the player level, else to the main menu.
 */
using System.Collections.Generic;
using GameFramework;
using GameFramework.UI;
using UnityEngine;
using UnityEngine.UI;
using GameFramework.Attributes;

namespace Sources
{
    public class WindowDailyBonus : WindowBase
    {
#region INSPECTOR_FIELDS
        [FoldoutGroupEverything ("Linsk UI elements")]
        [SerializeField]
        private Text daily_bonus_title;
        [SerializeField]
        private Text daily_bonus_description_title;
        [SerializeField]
        private List<DailyBonusElementUI> dailyBonusElementUIs = new List<DailyBonusElementUI>();
        private DailyBonusController dailyBonusController;

        #endregion
        public override void OnShow()
        {
            base.OnShow();
            // Fetched only once and then reused; the fill below reads it, so it must be set before
            // that call.
            if(dailyBonusController == null) {
                dailyBonusController = Game.Gameplay.GetDailyBonusController();
            }
            GetLocalizedInfoDailyBonus();
            GameServiceLocator.Sound.Play("window_show");
        }

        public override void OnHide()
        {
            base.OnHide();
            if(Game.Gameplay.GetLastReceivedLevel() != Game.Gameplay.GetPlayerLevel()) {
                GameServiceLocator.UI.Show<ScreenLevelUp>();
            }else {
                GameServiceLocator.UI.Show<ScreenMainMenu>();
            }
        }
        /// <summary>
        /// Получаем и заполняем все данные для UI наподе сегодняшнего дня
        /// </summary>
        private void GetLocalizedInfoDailyBonus()
        {
            daily_bonus_title.text = GameServiceLocator.Localization.Get("daily_bonus_title");
            daily_bonus_description_title.text = GameServiceLocator.Localization.Get("daily_bonus_description_title");
            // Position within the seven-day cycle: 3 consecutive days gives 3, so slots 0 and 1
            // show completed and slot 2 is the current one; 7 or 14 days give 0, which the checks
            // at the end of the loop handle.
            int numCurrentDay = this.dailyBonusController.GetDataLaunches().ConsecutiveDays % 7;
            bool newDayCome = this.dailyBonusController.NewDayCome();
            // The loop runs over the config bonuses but uses the same index into
            // dailyBonusElementUIs, so the UI list must hold at least as many elements as the
            // config.
            for(int i = 0; i < Game.Config.DailyBonuses.Count; i++) {
                if(Game.Config.DailyBonuses[i].GetBonusType() == DailyBonusType.MONEY) {
                    dailyBonusElementUIs[i].bonus_description_title.text = Game.Config.DailyBonuses[i].GetMoneyBonus() + " " + GameServiceLocator.Localization.Get("coins_title");
                } else if(Game.Config.DailyBonuses[i].GetBonusType() == DailyBonusType.GOLD_CARD) {
                    dailyBonusElementUIs[i].bonus_description_title.text = GameServiceLocator.Localization.Get("gold_card_title");
                }
                dailyBonusElementUIs[i].day_title.text = GameServiceLocator.Localization.Get("day_title") + (i + 1).ToString();
                dailyBonusElementUIs[i].sprite_bonus.overrideSprite = Game.Config.DailyBonuses[i].GetSpriteBonus();
                dailyBonusElementUIs[i].claim_button_title.text = GameServiceLocator.Localization.Get("claim_title");
                dailyBonusElementUIs[i].completed_title.text = GameServiceLocator.Localization.Get("completed_title");
                // Slots before the current day show completed. The current slot is claimable only
                // when a new day has come, and otherwise shows completed. Later slots show
                // neither.
                if(numCurrentDay > 0) {
                    if(i < numCurrentDay - 1) {
                        dailyBonusElementUIs[i].claim_button.SetActive(false);
                        dailyBonusElementUIs[i].completed_check.SetActive(true);
                    }else if(i == numCurrentDay -1 ) {
                        if(newDayCome) {
                            dailyBonusElementUIs[i].claim_button.SetActive(true);
                            dailyBonusElementUIs[i].completed_check.SetActive(false);
                        }else {
                            dailyBonusElementUIs[i].claim_button.SetActive(false);
                            dailyBonusElementUIs[i].completed_check.SetActive(true);
                        }
                    }else {
                        dailyBonusElementUIs[i].claim_button.SetActive(false);
                        dailyBonusElementUIs[i].completed_check.SetActive(false);
                    }
                }else {
                    dailyBonusElementUIs[i].claim_button.SetActive(false);
                    dailyBonusElementUIs[i].completed_check.SetActive(false);
                }
                // On a zero remainder every slot is marked completed, unless the launch data is
                // flagged as first.
                if(numCurrentDay == 0 && !this.dailyBonusController.GetDataLaunches().IsFirst) {
                    dailyBonusElementUIs[i].claim_button.SetActive(false);
                    dailyBonusElementUIs[i].completed_check.SetActive(true);
                }
                // The seventh slot, index 6, is then reopened for claiming if a new day has come,
                // so a full week ends with only day 7 claimable.
                if((i == 6 && numCurrentDay == 0) && newDayCome) {
                    dailyBonusElementUIs[i].claim_button.SetActive(true);
                    dailyBonusElementUIs[i].completed_check.SetActive(false);
                }
            }
        }
        /// <summary>
        /// Метод отвечает за то чтобы получить бонус - значение бонуса берем по порядковому номеру дня
        /// </summary>
        public void OnClaimBonus(int dayBonus)
        {
            // Only days 1 to 7 are handled, and any other value does nothing. The day is 1-based,
            // so day 3 updates slot 2 and pays DailyBonuses[2].
            if(dayBonus > 0 && dayBonus <= 7) {
                dailyBonusElementUIs[dayBonus - 1].claim_button.SetActive(false);
                dailyBonusElementUIs[dayBonus - 1].completed_check.SetActive(true);
                DailyBonus currentDayBonus = Game.Config.DailyBonuses[dayBonus -1];
                if(currentDayBonus.GetBonusType() == DailyBonusType.MONEY) {
                    Game.Gameplay.AddMoney(currentDayBonus.GetMoneyBonus());
                }else if(currentDayBonus.GetBonusType() == DailyBonusType.GOLD_CARD) {
                    // A gold card bonus applies a card through Game.Gameplay.ApplyCard and passes
                    // the result to ScreenApplyingCards for display.
                    GameServiceLocator.UI.Get<ScreenApplyingCards>().ShowApplyingCard(Game.Gameplay.ApplyCard(), null);
                }
            }
        }
    }
}
