/*
 * Holds the values for one reward card as plain fields, each with a getter and a setter. A caller
 * fills it through the setters and adds it to a SequenceApplyingCards. ScreenApplyingCards later
 * reads it to fill the texts, colours and image of a spawned CardInfo. No setter checks or changes
 * its value, so whatever is stored is shown as is.
 */
using UnityEngine;

namespace Sources
{
    public class ApplyingCardData
    {
        /// <summary>
        /// Only GOLD_CARD selects the gold colours on the card; every other value gets the rare
        /// colours.
        /// </summary>
        CardType card_type;
        MachineType machine_type;
        int machine_index;

        /// <summary>
        /// Shown on the card right after the localized level_title text.
        /// </summary>
        int current_progress_level_machine;
        /// <summary>
        /// Builds the localization key for the machine name: a value of 3 gives
        /// machine_name_title_level_3.
        /// </summary>
        int current_receiving_level_machine;

        /// <summary>
        /// Shown with a leading plus, so 2 appears as +2.
        /// </summary>
        int added_progress_level_machine;

        /// <summary>
        /// Shown with a leading dollar sign, so 120 appears as $120.
        /// </summary>
        int current_profit_machine;
        /// <summary>
        /// Shown with a plus in front and a dollar sign after, so 5 appears as +5$.
        /// </summary>
        int added_profit_machine;

        /// <summary>
        /// Assigned to the card image's overrideSprite, so it replaces the sprite the card prefab
        /// shows.
        /// </summary>
        Sprite sprite_machine;

        public CardType GetCardType() {
            return card_type;
        }
        public MachineType GetMachineType() {
            return machine_type;
        }
        public int GetMachineIndex() {
            return machine_index;
        }
        public int GetCurrentProgressLevelMachine() {
            return current_progress_level_machine;
        }
        public int GetCurrentReceivingLevelMachine() {
            return current_receiving_level_machine;
        }
        public int GetAddedProgressLevelMachine() {
            return added_progress_level_machine;
        }
        public int GetCurrentProfitMachine() {
            return current_profit_machine;
        }
        public int GetAddedProfitMachine() {
            return added_profit_machine;
        }
        public Sprite GetSpriteMachine() {
            return sprite_machine;
        }

        public void SetCardType(CardType card_type) {
            this.card_type = card_type;
        }
        public void SetMachineType(MachineType machine_type) {
            this.machine_type = machine_type;
        }
        public void SetMachineIndex(int machine_index) {
            this.machine_index = machine_index;
        }
        public void SetCurrentProgressLevelMachine(int current_progress_level_machine) {
            this.current_progress_level_machine = current_progress_level_machine;
        }
        public void SetCurrentReceivingLevelMachine(int current_receiving_level_machine) {
            this.current_receiving_level_machine = current_receiving_level_machine;
        }
        public void SetAddedProgressLevelMachine(int added_progress_level_machine) {
            this.added_progress_level_machine = added_progress_level_machine;
        }
        public void SetCurrentProfitMachine(int current_profit_machine) {
            this.current_profit_machine = current_profit_machine;
        }
        public void SetAddedProfitMachine(int added_profit_machine) {
            this.added_profit_machine = added_profit_machine;
        }
        public void SetSpriteMachine(Sprite sprite) {
            this.sprite_machine = sprite;
        }
    }
}
