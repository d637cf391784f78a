using System.Collections;
using System.Collections.Generic;
using GameFramework;
using UnityEngine;
using GameFramework.Modules;
using UnityEngine.UI;
using GameFramework.UI;
using GameFramework.Attributes;

namespace Sources
{
    /// <summary>
    /// Game-over offer. A rewarded ad continues the trip, and closing falls through to the
    /// game-over screen.
    /// </summary>
    public class WindowRebornLife : WindowBase
    {
        #region INSPECTOR_FIELD
        [FoldoutGroupEverything ("Linsk UI elements")]
        [SerializeField]
        private Button ButtonADS;
        [SerializeField]
        private GameObject ButtonClose;
        [SerializeField]
        private Text game_over_title;
        [SerializeField]
        private Text want_continue_title;
        [SerializeField]
        private Text continue_button_title;
        [SerializeField]
        private Text restart_button_title;
        #endregion
        public override void OnShow()
        {
            base.OnShow();
            this.LocalizationUpdate();
            Game.Gameplay.WaitingGame();
            // ButtonADS is re-enabled on every show because an earlier ad request left it
            // disabled.
            ButtonADS.interactable = true;
            // The close button stays hidden for two seconds after the window appears.
            ButtonClose.SetActive(false);
            this.StartCoroutine(ShowButtonClose());

            GameServiceLocator.Sound.Play("window_show");
            GameServiceLocator.Ads.ShowInterstitial();
        }
        private void LocalizationUpdate()
        {
            game_over_title.text = GameServiceLocator.Localization.Get("game_over_title");
            want_continue_title.text = GameServiceLocator.Localization.Get("want_continue_title");
            continue_button_title.text = GameServiceLocator.Localization.Get("continue_title");
            restart_button_title.text = GameServiceLocator.Localization.Get("restart_title");
        }
        /// <summary>
        /// Отложенное появление кнопки закрытия
        /// После 2 секунд появляется кнопка
        /// </summary>
        private IEnumerator ShowButtonClose()
        {
            yield return new WaitForSeconds(2f);
            ButtonClose.SetActive(true);
        }
        /// <summary>
        /// Вызывает callback для показа рекламы - то есть врубаем рекламу - 
        /// метод вешаем на кнопку ADS  в инспектуре
        /// </summary>
        public void OnRebornLifePlayer()
        {
            var callback = new RewardedAdsCallback(this.RebornLifePlayerCallback);
            GameServiceLocator.Ads.ShowRewarded(callback);
            // Both buttons are disabled while the ad runs, so neither a second request nor a close
            // can happen before the callback; the pending close button is not shown either.
            ButtonADS.interactable = false;
            ButtonClose.SetActive(false);
            this.StopAllCoroutines();
        }
        /// <summary>
        /// Закрытие окна и вызывает следующий до него - то есть GameOverScreen
        /// </summary>
        public void OnClose()
        {
            GameServiceLocator.UI.Get<ScreenGameOver>().Show();
            this.Hide();
        }
        /// <summary>
        /// Перезапуск трипа - то есть показывает начальное окно
        /// </summary>
        public void OnRestart()
        {
            // Trip progress is reset before the game resumes.
            Game.Gameplay.ResetProgressInTripForRestart();
            Game.Gameplay.ContinueGame();
            GameServiceLocator.UI.Show<ScreenGame>();
            this.Hide();
        }
        /// <summary>
        /// On success the trip resumes, and on any failure the game-over screen opens. The value
        /// argument is not used.
        /// </summary>
        private void RebornLifePlayerCallback(bool succes, int value)
        {
            if(succes) {
                Game.Gameplay.ContinueGame();
                this.Hide();
            }else {
                GameServiceLocator.UI.Get<ScreenGameOver>().Show();
                this.Hide();
            }
        }
    }
}
