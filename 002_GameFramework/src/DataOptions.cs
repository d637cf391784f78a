/*
 * Holds the player's options as one saved session. JsonUtility writes the private SerializeField
 * fields, and the public properties are the way to change them so that each change is flagged.
 * Being ICreateOnRequest, it is loaded from its save on the first Get.
 */
using System;
using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// The player's options. Every setter sets IsDirty, which ProcessingOptions turns into
    /// OnChangeOptions at the end of the frame.
    /// </summary>
    [Serializable]
    public class DataOptions : DataSession, ICreateOnRequest
    {
        [SerializeField] private PrivacyDataConsent privacyDataConsent;
        [SerializeField] private bool purchased;
        [SerializeField] private bool soundMute;
        [SerializeField] private bool musicMute;
        /// <summary>
        /// These defaults stay when no save exists, or when the save lacks the field, since Load
        /// overwrites only the fields present in the JSON.
        /// </summary>
        [SerializeField] private bool vibration = true;
        [SerializeField] private bool notifications = true;
        /// <summary>
        /// Stays null until a language is set; GameModuleLocalization then starts in the system
        /// language.
        /// </summary>
        [SerializeField] private string language;

        /// <summary>
        /// Not serialized, so a freshly loaded copy starts false.
        /// </summary>
        [NonSerialized] public bool IsDirty;

        /// <summary>
        /// Assigning the value a property already holds still marks the options dirty.
        /// </summary>
        public PrivacyDataConsent PrivacyDataConsent
        {
            get => privacyDataConsent;
            set { privacyDataConsent = value; IsDirty = true; }
        }

        public bool Purchased
        {
            get => purchased;
            set { purchased = value; IsDirty = true; }
        }

        public bool SoundMute
        {
            get => soundMute;
            set { soundMute = value; IsDirty = true; }
        }

        public bool MusicMute
        {
            get => musicMute;
            set { musicMute = value; IsDirty = true; }
        }

        public bool Vibration
        {
            get => vibration;
            set { vibration = value; IsDirty = true; }
        }

        public bool Notifications
        {
            get => notifications;
            set { notifications = value; IsDirty = true; }
        }

        public string Language
        {
            get => language;
            set { language = value; IsDirty = true; }
        }
    }
}
