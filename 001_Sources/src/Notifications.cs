/*
 * Defines the local notifications that can be scheduled on the device and the asset that lists
 * them. StaticNotification sends its sound and vibration flags as configured, while
 * DynamicNotification combines them with the player's mute and vibration options. Both read their
 * title and message through localization keys at send time, turn hour counts into milliseconds,
 * and cancel by their integer ID. The Notifications asset stores both lists and looks entries up
 * by name for NotificationsController.
 */
using UnityEngine;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Attributes;
using GS = GameFramework.GameServiceLocator;

namespace Sources
{
    /// <summary>
    /// Serializable so that entries can be edited inside the Notifications asset's list in the
    /// Inspector.
    /// </summary>
    [System.Serializable]
    public class StaticNotification
    {
        [Header("Notification icon")]
        public string icon = "app_icon";
        [Header("Notification sound")]
        public string soundName = "boing";

        [Header("Name notification")]
        public string name;

        [Space(10)]
        [Header("Type notification")]
        public TypeNotification type;
        [Header("Identifier")]
        public int ID;
        [Header("Delay in hours")]
        public int delayHours;
        [Header("Time out in hours - for repeating notifications")]
        public int timeoutHours;
        [Header("Title notification")]
        public string title_localization_key;
        [Header("Message notification")]
        public string message_localization_key;

        [Header("Background color notification")]
        public Color32 backgroungColor;
        [Header("Notification with sound?")]
        public bool sound;
        [Header("Notification with vibration?")]
        public bool vibrate;
        [Header("Notification with light?")]
        public bool lights;

        /// <summary>
        /// Title and message are localized when this method is called, not when the notification
        /// appears, so a later language change does not affect one that is already scheduled.
        /// </summary>
        public void StartNotification()
        {
            if (type == TypeNotification.ONE_TIME)
            {                
                // Hours are turned into milliseconds in int arithmetic, for example 24 h gives
                // 86,400,000 ms. The product stays within int range only up to 596 hours
                // (2,145,600,000 ms).
                LocalNotification.SendNotification(ID, delayHours * 1000 * 3600,
                    GS.Localization.Get(title_localization_key),
                    GS.Localization.Get(message_localization_key),
                                                   backgroungColor, sound, vibrate, lights,
                                                   this.icon, soundName);
            }            
            // This is a separate if rather than else-if. Since type holds a single value, at most
            // one of the two branches runs.
            if (type == TypeNotification.REPEATING)
            {                
                // Repeating sends use delayHours for the first firing and timeoutHours, also
                // converted to milliseconds, as the interval.
                LocalNotification.SendRepeatingNotification(ID, delayHours * 1000 * 3600, 
                                                  timeoutHours * 1000 * 3600, 
                    GS.Localization.Get(title_localization_key),
                    GS.Localization.Get(message_localization_key), 
                    backgroungColor, sound, vibrate, lights, icon, soundName);
            }
        }

        public void Stop()
        {
            LocalNotification.CancelNotification(ID);
        }
    }

    /// <summary>
    /// Has the same fields as StaticNotification, but its start methods apply the player's sound
    /// and vibration options when sending.
    /// </summary>
    [System.Serializable]
    public class DynamicNotification
    {
        [Header("Notification icon")]
        public string icon = "app_icon";
        [Header("Notification sound")]
        public string soundName = "new_notification";

        [Header("Name notification")]
        public string name;

        [Space(10)]
        [Header("Type notification")]
        public TypeNotification type;
        [Header("Identifier")]
        public int ID;
        [Header("Delay in hours")]
        public int delayHours;
        [Header("Time out in hours - for repeating notifications")]
        public int timeoutHours;
        [Header("Title notification")]
        public string title_localization_key;
        [Header("Message notification")]
        public string message_localization_key;

        [Header("Background color notification")]
        public Color32 backgroungColor;
        [Header("Notification with sound?")]
        public bool sound;
        [Header("Notification with vibration?")]
        public bool vibrate;
        [Header("Notification with light?")]
        public bool lights;

        /// <summary>
        /// Sends with the asset's own delay, type and timeout. Sound is sent only when the entry
        /// wants it and SoundMute is off (sound true with SoundMute true gives false). Vibration is
        /// sent only when the entry wants it and the Vibration option is on.
        /// </summary>
        public void StartDynamicNotification()
        {
            if (type == TypeNotification.ONE_TIME)
            {
                LocalNotification.SendNotification(ID, delayHours * 1000 * 3600,
                    GS.Localization.Get(title_localization_key),
                    GS.Localization.Get(message_localization_key),
                                                   backgroungColor,
                                                    sound && !GS.Options.SoundMute,
                                                    vibrate && GS.Options.Vibration,
                                                    lights, this.icon, soundName);
            }
            if (type == TypeNotification.REPEATING)
            {
                LocalNotification.SendRepeatingNotification(ID, delayHours * 1000 * 3600,
                                                  timeoutHours * 1000 * 3600,
                    GS.Localization.Get(title_localization_key),
                    GS.Localization.Get(message_localization_key),
                    backgroungColor, sound && !GS.Options.SoundMute, vibrate && GS.Options.Vibration, lights, icon, soundName);
            }
        }

        /// <summary>
        /// The delayHours, type and timeoutHours parameters hide the fields of the same name, so
        /// the caller chooses timing and kind. ID, texts, color and flags still come from the
        /// asset. The default timeout of 24 hours repeats every 86,400,000 ms.
        /// </summary>
        public void StartDynamicNotification(int delayHours, TypeNotification type = TypeNotification.ONE_TIME, int timeoutHours = 24)
        {
            if (type == TypeNotification.ONE_TIME)
            {
                LocalNotification.SendNotification(ID, delayHours * 1000 * 3600,
                    GS.Localization.Get(title_localization_key),
                    GS.Localization.Get(message_localization_key),
                                                   backgroungColor,
                                                    sound && !GS.Options.SoundMute,
                                                    vibrate && GS.Options.Vibration,
                                                    lights, this.icon, soundName);
            }
            if (type == TypeNotification.REPEATING)
            {
                LocalNotification.SendRepeatingNotification(ID, delayHours * 1000 * 3600,
                                                  timeoutHours * 1000 * 3600,
                    GS.Localization.Get(title_localization_key),
                    GS.Localization.Get(message_localization_key),
                    backgroungColor, sound && !GS.Options.SoundMute, vibrate && GS.Options.Vibration, lights, icon, soundName);
            }
        }

        /// <summary>
        /// Cancels by ID only, so it also cancels any other notification scheduled under the same
        /// ID.
        /// </summary>
        public void Stop()
        {
            LocalNotification.CancelNotification(ID);
        }
    }

    [CreateAssetMenu(fileName = "NotificationsSettings", menuName = "Notifications/CreateNotificationsSettings")]
    public class Notifications : ScriptableObject
    {
        [FoldoutGroupEverything("Static notifications settings")]
        [SerializeField] private List<StaticNotification> static_notifications = new List<StaticNotification>();
        [FoldoutGroupEverything("Dynamic notifications settings")]
        [SerializeField] private List<DynamicNotification> dynamic_notifications = new List<DynamicNotification>();

        public StaticNotification GetStaticNotification(string name)
        {
            // List.Find returns the first entry whose name matches, or null when none does. With
            // duplicate names, the later entries are never returned.
            return static_notifications.Find(item => item.name == name);
        }

        public DynamicNotification GetDynamicNotification(string name)
        {
            return dynamic_notifications.Find(item => item.name == name);
        }
    }
}
