/*
 * Shows the player's machines in two slot lists, those in play and those in the garage, and lets
 * the player swap machines by picking two slots. Each slot's widgets sit in a MachineSlotUI, and
 * UpdateDataListSlots fills slots that have a machine and greys out the rest. A pick arrives as
 * OnSetNextIndexPickingSlot with the slot index, followed by OnPickMachine with the list. The
 * first pick is stored and its slot emptied on screen, and the second triggers a swap in the
 * session garage, a reset of the pick state and a full redraw. The pick indices and types are also
 * exposed by ref for other code.
 */
using GameFramework;
using GameFramework.Attributes;
using GameFramework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Sources
{
    /// <summary>
    /// Serializable, so each slot's widgets can be wired per list element in the inspector. Each
    /// getter returns a ref to its field, and callers here copy it into a plain local, which still
    /// points at the same widget.
    /// </summary>
    [System.Serializable]
    public class MachineSlotUI
    {
        [SerializeField] Image slot_background_image = null;
        [SerializeField] Image machine_sprite = null;
        [SerializeField] Text profit_title = null;
        [SerializeField] Text profit_value = null;
        [SerializeField] Button button_slot = null;

        public ref Image GetRefSlotBackgroundImage()
        {
            return ref slot_background_image;
        }
        public ref Image GetRefMachineSprite()
        {
            return ref machine_sprite;
        }
        public ref Text GetRefProfitTitle()
        {
            return ref profit_title;
        }
        public ref Text GetRefProfitValue()
        {
            return ref profit_value;
        }
        public ref Button GetRefButtonSlot()
        {
            return ref button_slot;
        }


    }
    public class ScreenGarage : ScreenBase
    {
        [FoldoutGroupEverything("Linsk UI elements")]
        [SerializeField] Text garage_title           = null;
        [SerializeField] Text active_machines_title  = null;
        [SerializeField] Text garage_machines_title  = null;

        [SerializeField] private 
        System.Collections.Generic.List<MachineSlotUI> ActiveMachinesSlots = new System.Collections.Generic.List<MachineSlotUI>();
        [SerializeField]
        System.Collections.Generic.List<MachineSlotUI> GarageMachinesSlots = new System.Collections.Generic.List<MachineSlotUI>();


        GarageMachineData currentFirstPickMachine = null;
        GarageMachineData currentSecondPickMachine = null;

        private TypeSlot currentFirstPickMachineSlotType = TypeSlot.NONE;
        private TypeSlot currentSecondPickMachineSlotType = TypeSlot.NONE;

        /// <summary>
        /// A value of -1 means no pick. Together with the slot types above, these indices form the
        /// whole pick state, which ResetAllFieldsToDefaultValue clears.
        /// </summary>
        private int currentFirstPickingSlotIndex = -1;
        private int currentSecondPickingSlotIndex = -1;

        public enum TypeSlot
        {
            NONE = 0,
            GARAGE_SLOT = 1,
            ACTIVE_SLOT = 2
        }

        private WindowGarageMachineInfo windowGarageMachineInfo = null;

        //Show screen
        public override void OnShow()
        {
            base.OnShow();
            // The info window is looked up once and kept for later shows.
            if (!windowGarageMachineInfo)
                windowGarageMachineInfo = GameServiceLocator.UI.Get<WindowGarageMachineInfo>();
            LocalizationUpdate();
            GetDataGarage();
            // Follows the redraw, so a reopened screen starts with no slot picked.
            ResetAllFieldsToDefaultValue();
            GameServiceLocator.Sound.Play("window_show");
        }
        //Localization update
        private void LocalizationUpdate()
        {
            garage_title.text           = GameServiceLocator.Localization.Get("garage_title");
            active_machines_title.text  = GameServiceLocator.Localization.Get("machines_in_game_title");
            garage_machines_title.text  = GameServiceLocator.Localization.Get("machines_in_garage_title");
        }
        //Get garage data
        private void GetDataGarage()
        {
            UpdateDataGarage();
        }
        //Update garage data
        public void UpdateDataGarage()
        {
            UpdateDataListSlots(ref ActiveMachinesSlots, false);
            UpdateDataListSlots(ref GarageMachinesSlots, true);
        }
        
        //Get updated list slots
        private void UpdateDataListSlots(ref System.Collections.Generic.List<MachineSlotUI> slotUIs, bool garageSlots)
        {
            int count_garage_data = 0;
            // The count sets how many leading slots are filled. Machines past the length of the UI
            // slot list get no widget and are not drawn.
            if (!garageSlots) count_garage_data = Game.Session.garage.GetCountMachinesInGame();
            else count_garage_data = Game.Session.garage.GetCountMachinesInGarage();
            for(int i = 0; i < slotUIs.Count; i++)
            {
                //Get current activeMachinesSlots index
                if (i < count_garage_data)
                {
                    //Get data
                    GarageMachineData currentData;
                    // Index i maps straight to the machine at the same position in the chosen
                    // list. With 4 slots and 2 machines, slots 0 and 1 are filled, and slots 2 and
                    // 3 take the empty look below.
                    if (!garageSlots) currentData = Game.Session.garage.GetDataMachineInGameOfIndex(i);
                    else currentData = Game.Session.garage.GetDataMachineInGarageOfIndex(i);
                    //Car sprite
                    var machine_sprite = slotUIs[i].GetRefMachineSprite();
                    machine_sprite.SetActive(true);
                    machine_sprite.overrideSprite = currentData.GetSprite();
                    //Slot background
                    var slot_background = slotUIs[i].GetRefSlotBackgroundImage();
                    // Filled-slot colour, written as byte values over 255 with full alpha. It also
                    // restores the alpha that OnPickMachine lowered to 0.25.
                    slot_background.color = new Color(254f / 255f, 161f / 255f, 24f / 255f, 1);
                    //Profit title
                    var profit_title = slotUIs[i].GetRefProfitTitle();
                    profit_title.SetActive(true);
                    profit_title.text = GameServiceLocator.Localization.Get("profit_title");
                    //Profit value
                    var profit_value = slotUIs[i].GetRefProfitValue();
                    profit_value.SetActive(true);
                    profit_value.text = "$" + currentData.GetProfit();
                    //Setup enable button
                    var button = slotUIs[i].GetRefButtonSlot();
                    button.interactable = true;
                }
                else
                {
                    //Car sprite
                    slotUIs[i].GetRefMachineSprite().SetActive(false);
                    //Profit title
                    slotUIs[i].GetRefProfitTitle().SetActive(false);
                    //Profit value
                    slotUIs[i].GetRefProfitValue().SetActive(false);
                    //Slot background
                    var slot_background = slotUIs[i].GetRefSlotBackgroundImage();
                    // Empty slots get the empty colour and a disabled button, so they cannot start
                    // a pick.
                    slot_background.color = new Color(240f / 255f, 214f / 255f, 175f / 255f, 1);
                    //Setup enable button
                    var button = slotUIs[i].GetRefButtonSlot();
                    button.interactable = false;
                }
            }
            
        }
        //Events
        public void OnSetNextIndexPickingSlot(int indexSlot)
        {
            // The second index is set before the first is checked, so the first call only sets the
            // first index; in the other order, one call would fill both indices with the same
            // slot. Clicking slot 2 then slot 0 gives first 2 and second 0, and any further call
            // before a reset overwrites the second.
            if (currentFirstPickingSlotIndex != -1) currentSecondPickingSlotIndex = indexSlot;
            if (currentFirstPickingSlotIndex == -1) currentFirstPickingSlotIndex = indexSlot;
        }
        public void OnPickMachine(bool isGarageSlot)
        {
            // The slot just picked is the second index if one is set, otherwise the first.
            // OnSetNextIndexPickingSlot must therefore run before this call.
            int typeSlotIndex = currentSecondPickingSlotIndex == -1 ? currentFirstPickingSlotIndex : currentSecondPickingSlotIndex;
            if (!isGarageSlot)
            {
                // With only the first index set, this is the first pick; otherwise it is recorded
                // as the second.
                if (currentFirstPickingSlotIndex != -1 && currentSecondPickingSlotIndex == -1)
                {
                    currentFirstPickMachine = Game.Session.garage.GetDataMachineInGameOfIndex(typeSlotIndex);
                    currentFirstPickMachineSlotType = TypeSlot.ACTIVE_SLOT;
                }
                else
                {
                    currentSecondPickMachine = Game.Session.garage.GetDataMachineInGameOfIndex(typeSlotIndex);
                    currentSecondPickMachineSlotType = TypeSlot.ACTIVE_SLOT;
                }
                var machine_sprite = ActiveMachinesSlots[typeSlotIndex].GetRefMachineSprite();
                var profit_title = ActiveMachinesSlots[typeSlotIndex].GetRefProfitTitle();
                var profit_value = ActiveMachinesSlots[typeSlotIndex].GetRefProfitValue();
                var color = ActiveMachinesSlots[typeSlotIndex].GetRefSlotBackgroundImage().color;
                var sendButton = ActiveMachinesSlots[typeSlotIndex].GetRefButtonSlot();
                // The picked slot is shown as emptied: sprite and texts hidden, background faded
                // to 0.25 alpha with its colour kept, and the button disabled so the same slot
                // cannot be picked again before the redraw.
                machine_sprite.overrideSprite = null;
                machine_sprite.SetActive(false);
                profit_title.SetActive(false);
                profit_value.SetActive(false);
                ActiveMachinesSlots[typeSlotIndex].GetRefSlotBackgroundImage().color = new Color(color.r, color.g, color.b, 0.25f);
                sendButton.interactable = false;
            }
            else
            {
                if (currentFirstPickingSlotIndex != -1 && currentSecondPickingSlotIndex == -1)
                {
                    currentFirstPickMachine = Game.Session.garage.GetDataMachineInGarageOfIndex(typeSlotIndex);
                    currentFirstPickMachineSlotType = TypeSlot.GARAGE_SLOT;
                }
                else
                {
                    currentSecondPickMachine = Game.Session.garage.GetDataMachineInGarageOfIndex(typeSlotIndex);
                    currentSecondPickMachineSlotType = TypeSlot.GARAGE_SLOT;
                }
                var machine_sprite = GarageMachinesSlots[typeSlotIndex].GetRefMachineSprite();
                var profit_title = GarageMachinesSlots[typeSlotIndex].GetRefProfitTitle();
                var profit_value = GarageMachinesSlots[typeSlotIndex].GetRefProfitValue();
                var color = GarageMachinesSlots[typeSlotIndex].GetRefSlotBackgroundImage().color;
                Button sendButton = GarageMachinesSlots[typeSlotIndex].GetRefButtonSlot();
                machine_sprite.overrideSprite = null;
                machine_sprite.SetActive(false);
                profit_title.SetActive(false);
                profit_value.SetActive(false);
                GarageMachinesSlots[typeSlotIndex].GetRefSlotBackgroundImage().color = new Color(color.r, color.g, color.b, 0.25f);
                sendButton.interactable = false;
            }

            // The info window opens on any pick. On a second pick it is hidden again below, once
            // the swap is done.
            if (currentFirstPickingSlotIndex != -1)//Change view garage info machine
            {
                windowGarageMachineInfo.Show();
            }
            
            if (currentFirstPickingSlotIndex != -1 && currentSecondPickingSlotIndex != -1)
            {
                // Two in-play slots swap positions within the in-play list.
                if (currentFirstPickMachineSlotType == TypeSlot.ACTIVE_SLOT && currentSecondPickMachineSlotType == TypeSlot.ACTIVE_SLOT) //Set Action for 2 active machines
                {

                    Game.Session.garage.SwapTwoMachinesInGame(currentFirstPickingSlotIndex, currentSecondPickingSlotIndex);
                }
                // A garage slot and an active slot, in either order, swap between lists; two garage
                // slots reach no swap call here, yet still reset and redraw.
                if (currentFirstPickMachineSlotType == TypeSlot.GARAGE_SLOT && currentSecondPickMachineSlotType == TypeSlot.ACTIVE_SLOT) //Set Action active machine and in garage machine
                {
                    Game.Session.garage.SwapMachinesInTypeSlots(currentFirstPickingSlotIndex, currentSecondPickingSlotIndex);
                }
                if (currentFirstPickMachineSlotType == TypeSlot.ACTIVE_SLOT && currentSecondPickMachineSlotType == TypeSlot.GARAGE_SLOT)
                {
                    // The arguments are reversed against the case above, so
                    // SwapMachinesInTypeSlots always gets the garage index first and the in-play
                    // index second.
                    Game.Session.garage.SwapMachinesInTypeSlots(currentSecondPickingSlotIndex, currentFirstPickingSlotIndex);
                }
                windowGarageMachineInfo.Hide();
                // Pick state is cleared before the redraw, and the redraw re-reads both lists from
                // the session, which brings back the faded slots.
                ResetAllFieldsToDefaultValue();
                UpdateDataGarage();
            }
        }
        /// <summary>
        /// These ref getters let other code read or overwrite the pick indices and slot types in
        /// place, outside the pick flow above.
        /// </summary>
        public ref int GetRefCurrentFirstPickingSlotIndex()
        {
            return ref currentFirstPickingSlotIndex;
        }
        public ref int GetRefCurrentSecondPickingSlotIndex()
        {
            return ref currentSecondPickingSlotIndex;
        }
        public ref TypeSlot GetRefCurrentFirstPickMachineSlotType()
        {
            return ref currentFirstPickMachineSlotType;
        }
        public ref TypeSlot GetRefCurrentSecondPickMachineSlotType()
        {
            return ref currentSecondPickMachineSlotType;
        }
        public GarageMachineData GetCurrentFirstPickMachine()
        {
            // Re-reads by index from the session rather than returning the stored pick, so it
            // reflects the current list contents. A NONE type reads the garage list.
            if (currentFirstPickMachineSlotType == TypeSlot.ACTIVE_SLOT)
            {
                return Game.Session.garage.GetDataMachineInGameOfIndex(currentFirstPickingSlotIndex);
            }
            else 
                return Game.Session.garage.GetDataMachineInGarageOfIndex(currentFirstPickingSlotIndex);

        }
        /// <summary>
        /// The list to read from is chosen by the second pick's slot type.
        /// </summary>
        public GarageMachineData GetCurrentSecondPickMachine()
        {
            // Any type other than ACTIVE_SLOT, including NONE, takes the garage branch.
            if (currentSecondPickMachineSlotType == TypeSlot.ACTIVE_SLOT)
            {
                return Game.Session.garage.GetDataMachineInGameOfIndex(currentSecondPickingSlotIndex);
            }
            else
                return Game.Session.garage.GetDataMachineInGarageOfIndex(currentSecondPickingSlotIndex);
        }
        //Hide screen
        public override void OnHide()
        {
            base.OnHide();
            // Clearing on hide keeps a half-made pick from surviving to the next visit, where
            // OnShow's redraw would no longer show its slot as faded.
            ResetAllFieldsToDefaultValue();
        }
        //Reset option info for machine
        public void ResetAllFieldsToDefaultValue()
        {
            currentFirstPickMachineSlotType = TypeSlot.NONE;
            currentSecondPickMachineSlotType = TypeSlot.NONE;
            currentFirstPickingSlotIndex = -1;
            currentSecondPickingSlotIndex = -1;
            currentFirstPickMachine = null;
            currentSecondPickMachine = null;
        }
        //Button close panel
        public void OnCloseGarage()
        {
            GameServiceLocator.UI.Get<ScreenMainMenu>().Show();
        }
    }
}
