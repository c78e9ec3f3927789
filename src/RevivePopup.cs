/*
 * Fills a revive popup from the attribute table given to SetupUI, after the base popup setup has
 * run. Optional keys set the confirm and cancel labels, the coin count, the revive potion count
 * and the subtitle, while the close button is always hidden. A comma-separated icon list becomes a
 * centred row of sprites under the item panel. The popup is marked ready only after all of this
 * has run.
 */
using UnityEngine;
using System.Collections;
using System;

public class RevivePopup : BasicPopup
{
        #region UI File

        [SerializeField]
        private UILabel coinNum;

        [SerializeField]
        private UISysFontLabel gemNum;

        [SerializeField]
        private Transform itemPanel;

        [SerializeField]
        private UISprite iconPrefab;

        [SerializeField]
        private UISysFontLabel subTitle;

        #endregion

        private Definition def;
        private Configuration config;

        /// <summary>
        /// Target icon width; the height is scaled to keep each sprite's aspect ratio.
        /// </summary>
        int iconScale = 56;

        public override void SetupUI(Hashtable pAttributeHash)
        {
                base.SetupUI(pAttributeHash);

                UISysFontLabel confirmText = confirmBtnGO.GetComponentInChildren<UISysFontLabel>();
                UISysFontLabel cancelText = cancelBtnGO.GetComponentInChildren<UISysFontLabel>();

                if (pAttributeHash.ContainsKey(ATTKEY_POPUP_YES_BTN_LABLE))
                {
                        confirmText.Text = (string)pAttributeHash[ATTKEY_POPUP_YES_BTN_LABLE];
                        cancelBtnGO.gameObject.active = true;
                        // When a yes label is given, the cancel button is also shown with a blank
                        // label; a no label below overwrites it.
                        cancelText.Text = " ";
                }
		
                closeBtnGO.gameObject.SetActiveRecursively(false);
				
		
                if (pAttributeHash.ContainsKey(ATTKEY_POPUP_NO_BTN_LABLE))
                {
                        cancelBtnGO.gameObject.active = true;
                        cancelText.Text = (string)pAttributeHash[ATTKEY_POPUP_NO_BTN_LABLE];
                }

                if (pAttributeHash.ContainsKey(ResultPopup.KEY_PICKED_COIN_NUM))
                {
                        coinNum.text = " x " + (string)pAttributeHash[ResultPopup.KEY_PICKED_COIN_NUM];
                }

                if (pAttributeHash.ContainsKey(ATTKEY_POPUP_SUBTITLE))
                {
                        subTitle.Text = (string)pAttributeHash[ATTKEY_POPUP_SUBTITLE];
                }
		
                if (pAttributeHash.ContainsKey("revivePotionQty"))
                {
                        gemNum.Text = " x " + pAttributeHash["revivePotionQty"];
                }

                if (pAttributeHash.ContainsKey(ResultPopup.KEY_PICKED_ITEM_ICONS))
                {
                        string[] iconNames = ((string)pAttributeHash[ResultPopup.KEY_PICKED_ITEM_ICONS]).Split(new char[]{','});
                        // Starts left of centre so icons placed 64 apart end up centred; three
                        // icons get x = -64, 0 and 64.
                        int x = -32 * (iconNames.Length - 1);
                        for (int i = 0; i < iconNames.Length; i++)
                        {
                                UISprite icon = (UISprite)Instantiate(iconPrefab);
                                icon.spriteName = iconNames[i];
                                icon.MakePixelPerfect();
                                Transform t = icon.transform;
                                t.parent = itemPanel;
                                // Width becomes iconScale and height scales by the same factor, so
                                // a pixel-perfect 28 by 20 sprite becomes 56 by 40.
                                t.localScale = new Vector3(iconScale, t.localScale.y * (iconScale / t.localScale.x), 1);
                                t.localPosition = new Vector3(x, 0, 1);
                                x += 64;
                        }
                }
				
                // Set last so the popup counts as ready only once the UI is filled.
                isReady = true;
        }
	
}
