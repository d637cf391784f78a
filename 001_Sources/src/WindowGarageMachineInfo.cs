/*
 * Shows details of the machine currently picked in the garage screen. On show it caches
 * ScreenGarage, turns on the hide panel and dark background, and fills level, name, sprite and
 * profit from GetCurrentFirstPickMachine. On hide it turns them off and asks the garage screen to
 * reset its fields and refresh its data.
 */
using GameFramework;
using GameFramework.UI;
using UnityEngine;
using UnityEngine.UI;
using GameFramework.Attributes;

namespace Sources
{
    public class WindowGarageMachineInfo : WindowBase
    {
        #region INSPECTOR_FIELDS
        [FoldoutGroupEverything ("Linsk UI elements")]
        [SerializeField]
        private Text text_level_machine_title;
        [SerializeField]
        private Text text_name_machine_title;
        [SerializeField]
        private Image machine_sprite;
        [SerializeField]
        private Text text_machine_profit_title;
        [SerializeField]
        private Text text_machine_profit_value;
        [SerializeField]
        private GameObject invisible_panel_for_hide_window_machine;
        [SerializeField]
        private GameObject black_background;
        private ScreenGarage screenGarage;
        #endregion
        public override void OnShow()
        {
            base.OnShow();
            if(this.screenGarage == null) {
                this.screenGarage = GameServiceLocator.UI.Get<ScreenGarage>();
            }
            invisible_panel_for_hide_window_machine.SetActive(true);
            black_background.SetActive(true);
            this.SetLocalizedMachineInfo();

            GameServiceLocator.Sound.Play("window_show");
        }

        public override void OnHide()
        {
            base.OnHide();
            invisible_panel_for_hide_window_machine.SetActive(false);
            black_background.SetActive(false);
            // This uses the ScreenGarage cached in OnShow, so the window must have been shown
            // before it is hidden.
            this.screenGarage.ResetAllFieldsToDefaultValue();
            this.screenGarage.UpdateDataGarage();
        }
        /// <summary>
        /// Устанавливаем все данные для окна информации об авто
        /// данные берем из выбранного в гараже авто: уровень, название, спрайт и доход
        /// </summary>
        public void SetLocalizedMachineInfo()
        {
            GarageMachineData garageMachineData = this.screenGarage.GetCurrentFirstPickMachine();
            // The level text is the progress level appended directly to the localized title, with
            // no separator.
            text_level_machine_title.text = GameServiceLocator.Localization.Get("level_title") + garageMachineData.GetProgressLevel();
            // The name key comes from the receiving level, not the progress level: receiving level
            // 3 gives machine_name_title_level_3.
            string machine_name_title_locale = "machine_name_title_level_" + garageMachineData.GetReceivingLevel();
            text_name_machine_title.text = GameServiceLocator.Localization.Get(machine_name_title_locale);
            machine_sprite.overrideSprite = garageMachineData.GetSprite();
            text_machine_profit_title.text = GameServiceLocator.Localization.Get("profit_title");
            // Profit is shown with a dollar sign in front and no space.
            text_machine_profit_value.text = "$" + garageMachineData.GetProfit();
        }
    }
}
