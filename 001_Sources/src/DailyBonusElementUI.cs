/*
 * Holds the UI references for one daily bonus entry, serializable so its texts, image, completion
 * marker and claim button can be assigned together in the inspector.
 */
using GameFramework.UI;
using UnityEngine.UI;
using UnityEngine;
using GameFramework;
using GameFramework.Attributes;

namespace Sources
{
    [System.Serializable]
    public class DailyBonusElementUI
    {
        public Text day_title;
        public Text bonus_description_title;
        public Image sprite_bonus;
        public GameObject completed_check;
        public Text completed_title;
        public Text claim_button_title;
        public Button claim_button;
    }
}
