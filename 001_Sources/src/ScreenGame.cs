/*
 * HUD screen for a running game. Showing it starts play through Game.Gameplay and resets the
 * counters from the gameplay state. The setters format values into the linked UI elements.
 */
using GameFramework;
using GameFramework.Attributes;

using UnityEngine;
using UnityEngine.UI;

using GameFramework.UI;

namespace Sources
{
    public class ScreenGame : ScreenBase
    {
        [FoldoutGroupEverything("Linsk UI elements")]
        [SerializeField] Text CounterMachinesInTrip;

        [SerializeField] Text CurrentLevel;

        [SerializeField] Slider ProgressSlider;

        [SerializeField] Text CounterMoney;

        public override void OnShow()
        {
            base.OnShow();
            // PlayGame runs before the HUD reset, so the progress and level read next come from
            // gameplay after it has started.
            Game.Gameplay.PlayGame();

            SetCounterMoney(0);
            SetLevelProgressToLevelUp(Game.Gameplay.GetProgressInPercentRatioToLevelUp());
            SetCurrentLevel(Game.Gameplay.GetPlayerLevel());
            SetCounterParcedCarsInTrip(0);

            Game.Sound.Play("window_show");
        }

        public override void OnHide()
        {
            base.OnHide();
        }
        public void SetLevelProgressToLevelUp(float value)
        {
            // The value is passed to the slider unchanged, and the slider clamps it to its own min
            // and max.
            ProgressSlider.value = value;
        }
        public void SetCounterMoney(int money)
        {            
            // For 75 the label reads "$ 75", with a space after the sign.
            CounterMoney.text = "$ " + money;
        }

        public void SetCurrentLevel(int amount)
        {
            CurrentLevel.text = amount.ToString();
        }

        public void SetCounterParcedCarsInTrip(int amount)
        {
            CounterMachinesInTrip.text = amount.ToString();
        }

        /// <summary>
        /// Shows the reborn-life window from the UI service; this screen does not hide itself here.
        /// </summary>
        public void ShowWindowRebornLife()
        {
            GameServiceLocator<DataOptions>.UI.Get<WindowRebornLife>().Show();
        }

        public override ScreenBase BackScreen()
        {
            return null;
        }
    }
}
