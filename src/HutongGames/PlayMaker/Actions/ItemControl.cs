/*
 * Runs as a PlayMaker state action that controls item use through a shared cooldown and the
 * selected profile's in-game item quantities. On entering the state it finds the ItemManager on
 * the owner target, gets the selected profile, collects the SlotItemButton children of the
 * "ItemControl" object, sorts them and links each button back to this action. Each fixed update
 * counts the cooldown down and refreshes every button. A use that the ItemManager accepts restarts
 * the cooldown and lowers the item's quantity. Leaving the state unlinks the buttons.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Material)]
    [Tooltip("Control a character.")]
    public class ItemControl : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(ItemManager))]
        [Tooltip("Item Manager")]
        public FsmOwnerDefault itemMgrObject;

        private UserProfile userProfile;
        private ItemManager itemManager;
        private float itemCoolDown;
        private float itemCoolDownLimit;
        private SlotItemButton[] itemButtons;
        private bool waitingResponse;

        public ItemControl()
        {
        }

        public float ItemCoolDown {
            set { itemCoolDown = value; }
            get { return itemCoolDown; }
        }

        public override void Reset()
        {
            itemMgrObject = null;
            itemCoolDown = 0;
        }

        public override void Awake()
        {
            // Without this the FSM would not call OnFixedUpdate, so the cooldown would never count
            // down and the buttons would never refresh.
            Fsm.HandleFixedUpdate = true;
        }

        public override void OnFixedUpdate()
        {
            // Clamped at zero, so 0.01 left with a deltaTime of 0.02 gives 0 rather than -0.01.
            itemCoolDown = Math.Max(itemCoolDown - Time.deltaTime, 0);

            UpdateItemButton();
        }

        /// <summary>
        /// A button is enabled only when ValidToUseItem passes for its key, meaning no cooldown is
        /// running and the profile holds at least one of that item.
        /// </summary>
        void UpdateItemButton() {
            List<SlotItemButton> buttonList = new List<SlotItemButton>(itemButtons);
            for (int i=0; i<buttonList.Count; i++) {
                if (ValidToUseItem(itemButtons[i].ItemKey)) {
                    buttonList[i].DisableButton(false);
                }else {
                    buttonList[i].DisableButton(true);
                }

                buttonList[i].UpdateCoolDownLayer(itemCoolDown);
            }
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(itemMgrObject);
            itemManager = go.GetComponent<ItemManager>();
		    userProfile = Manager.UserProfileManager.GetSelectedProfile();
            // Every accepted use resets itemCoolDown to this value, and the buttons receive it as
            // MaxCDTime.
            itemCoolDownLimit = 3;

            itemButtons = GameObject.Find("ItemControl").GetComponentsInChildren<SlotItemButton>();
            // ItemSetup sorts the buttons the same way, so index i names the same button in both
            // actions.
            Array.Sort(itemButtons);

            for (int i=0; i<itemButtons.Length; i++) {
                itemButtons[i].ItemControl = this;
                itemButtons[i].MaxCDTime = itemCoolDownLimit;
            }
        }

        public override void OnExit()
        {
            // Clears the back-references that OnEnter set.
            for (int i=0; i<itemButtons.Length; i++) {
                itemButtons[i].ItemControl = null;
            }
        }

        // Use Item
        public bool ValidToUseItem(string itemKey) {
            if (itemCoolDown<=0 && userProfile.InGameItemQty[itemKey]>0) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds an EventSender entry of "Host" to the arguments. If cooldown or quantity blocks the
        /// use, it returns false without calling the manager.
        /// </summary>
        public bool PressedItemButton(string itemKey) {
            if (ValidToUseItem(itemKey)) {
                UseSlotItem(itemKey, Utils.Hash(new object[] {
                    ItemArgsKey.EventSender, "Host" }));
                return true;
            }
            return false;
        }

        public bool UseSlotItem(string itemKey) {
            return UseSlotItem(itemKey, new Hashtable());
        }

        /// <summary>
        /// This overload does not check cooldown or quantity itself. Only a true result from the
        /// ItemManager restarts the cooldown and changes the quantity.
        /// </summary>
        public bool UseSlotItem(string itemKey, Hashtable hashTable) {
            if (itemManager.UseSlotItem(itemKey, hashTable)){
                this.itemCoolDown = itemCoolDownLimit;
                // The stored count is decremented and then clamped, so 2 becomes 1 and 0 stays 0.
                userProfile.InGameItemQty[itemKey] = Mathf.Max(0, --userProfile.InGameItemQty[itemKey]);
                return true;
            }
            return false;
        }
    }
}
