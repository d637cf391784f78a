/*
 * Runs the settings screen and keeps its animated switches in step with the global options. On
 * show it localizes every label and brings the switches into line with the stored options. Each
 * toggle handler writes the switch state back. Sound and music store the switch state as it is,
 * but vibration and notifications store its opposite, so for those two a switch that is on means
 * the feature is off. The language switch moves between English and Russian. Changing
 * notifications plans them again or cancels all of them.
 */
using GameFramework.UI;
using UnityEngine.UI;
using UnityEngine;
using GameFramework;
using GameFramework.Attributes;

namespace Sources
{
    public class ScreenSettings : ScreenBase
    {
        #region Linsk UI elements
        [FoldoutGroupEverything("Linsk UI elements")]
        [SerializeField] private Text settings_screen_title_text;
        [SerializeField] private Text sound_mute_title_text;
        [SerializeField] private SwitchAnim sound_mute_toggle;
        [SerializeField] private Text music_mute_title_text;
        [SerializeField] private SwitchAnim music_mute_toggle;
        [SerializeField] private Text vibration_title_text;
        [SerializeField] private SwitchAnim vibration_toggle;
        [SerializeField] private Text notifications_title_text;
        [SerializeField] private SwitchAnim notifications_toggle;
        [SerializeField] private Text language_title_text;
        [SerializeField] private SwitchAnim language_en_ru_toggle;
        [SerializeField] private Text button_privacy_policy_title;
        #endregion
        /// <summary>
        /// The main menu is looked up on the first show and cached for OnClose.
        /// </summary>
        private ScreenMainMenu screenMainMenu;

        public override void OnShow()
        {
            base.OnShow();

            if (screenMainMenu == null)
                screenMainMenu = GameServiceLocator.UI.Get<ScreenMainMenu>();

            LocalizationUpdate();
            LoadOptions();
            GameServiceLocator.Sound.Play("window_show");
        }

        public override void OnHide()
        {
            base.OnHide();
        }

        /// <summary>
        /// A switch is only animated when it is currently on and its paired option condition holds.
        /// A switch that is off is never touched here.
        /// </summary>
        private void LoadOptions()
        {
            if (GameServiceLocator.Options.SoundMute && sound_mute_toggle.isOn)
            {
                sound_mute_toggle.AnimateSwitch(true);
            }

            if (GameServiceLocator.Options.MusicMute && music_mute_toggle.isOn)
            {
                music_mute_toggle.AnimateSwitch(true);
            }

            if (!GameServiceLocator.Options.Vibration && vibration_toggle.isOn)
            {
                vibration_toggle.AnimateSwitch(true);
            }

            if (!GameServiceLocator.Options.Notifications && notifications_toggle.isOn)
            {
                notifications_toggle.AnimateSwitch(true);
            }

            // For language, a Russian locale together with a switch that is on triggers the
            // animation.
            if (GameServiceLocator.Localization.Language.iso == "ru" && language_en_ru_toggle.isOn)
            {
                language_en_ru_toggle.AnimateSwitch(true);
            }
        }

        // soundIsMuteToggle
        public void OnSoundMuteToggle()
        {
            // After storing the option, the car engine sound is told to read the sound setting
            // again so the change applies at once.
            GameServiceLocator.Options.SoundMute = sound_mute_toggle.isOn;
            GameServiceLocator.Get<EngineCarSoundBehaviour>().UpdateSoundOption();
        }

        // musicIsMuteToggle
        public void OnMusicMuteToggle()
        {
            GameServiceLocator.Options.MusicMute = music_mute_toggle.isOn;
        }

        // vibrationToggle
        public void OnVibrationToggle()
        {
            // The stored value is inverted, so a switch that is on sets Vibration to false.
            GameServiceLocator.Options.Vibration = !vibration_toggle.isOn;
        }

        // notificationsToggle
        public void OnNotificationsToggle()
        {
            // The inverted value is stored first, because OnChangeSettings reads Notifications to
            // choose between planning and stopping.
            GameServiceLocator.Options.Notifications = !notifications_toggle.isOn;
            OnChangeSettings();
        }

        // languageRuEnToggle Ru(ON)/En(OFF), to work correctly with localization global 
        public void OnCheckmarkLanguage()
        {
            // Only "ru" and "en" are handled. With any other language the language stays as it is,
            // but the labels are still refreshed.
            if (GameServiceLocator.Localization.Language.iso == "ru")
            {
                GameServiceLocator.Localization.Set(SystemLanguage.English);
            }
            else
            if (GameServiceLocator.Localization.Language.iso == "en")
            {
                GameServiceLocator.Localization.Set(SystemLanguage.Russian);
            }
            LocalizationUpdate(); // update localization presented by locale strings.
        }

        public void OnPrivacyPolicy()
        {
            // Opens the privacy policy address from the game config.
            Application.OpenURL(Game.Config.PrivacyUrl);
        }

        private void LocalizationUpdate()
        {
            settings_screen_title_text.text = GameServiceLocator.Localization.Get("settings_title");
            sound_mute_title_text.text = GameServiceLocator.Localization.Get("sound_toggle_title");
            music_mute_title_text.text = GameServiceLocator.Localization.Get("music_toggle_title");
            vibration_title_text.text = GameServiceLocator.Localization.Get("vibration_title");
            notifications_title_text.text = GameServiceLocator.Localization.Get("notifications_title");
            language_title_text.text = GameServiceLocator.Localization.Get("language_title");
            button_privacy_policy_title.text = GameServiceLocator.Localization.Get("privacy_policy_title");
        }

        public void OnClose()
        {
            screenMainMenu.Show();
        }

        /// <summary>
        /// With notifications enabled both notifications are planned again; otherwise every
        /// notification is stopped.
        /// </summary>
        public void OnChangeSettings()
        {
            if (GameServiceLocator.Options.Notifications)
            {
                OnNotifications();
                return;
            }

            OffNotifications();
        }

        private void OffNotifications()
        {
            GameServiceLocator.Get<NotificationsController>().StopAllNotifications();
        }

        private void OnNotifications()
        {
            // Each of the two notifications is stopped and then planned again, in that order.
            GameServiceLocator.Get<NotificationsController>().Stop("gift_rotten");
            GameServiceLocator.Get<NotificationsController>().PlanningDynamicNotification("gift_rotten");
            GameServiceLocator.Get<NotificationsController>().Stop("free_gift");
            GameServiceLocator.Get<NotificationsController>().PlanningDynamicNotification("free_gift");
        }
    }
}
