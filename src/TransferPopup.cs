/*
 * Exchanges gems for coins. SetupUI creates one TransferPackage per transfer definition and gives
 * each TransferPressed as its callback; it also caches the position and colour tweens on the two
 * effect labels. If the profile has enough gems, a press starts the coin animation and replays "-
 * gems" and "+ coins" labels. Otherwise it opens a not-enough-gems message whose Confirm opens the
 * shop. moreGemsPressed carries a request to open the shop across this popup's hide, and
 * FinishHide acts on it.
 */
using UnityEngine;
using System.Collections;

public class TransferPopup : BasicPopup
{
        #region UI variable

        [SerializeField]
        private UILabel transferCoinEffect;

        [SerializeField]
        private UILabel transferGemEffect;

        [SerializeField]
        private CoinInfo coinInfo;

		
        #endregion

        [SerializeField]
        private TransferPackage transferPackage;

        [SerializeField]
        private Transform package;

        private Vector3 initCoinPos;

        private Vector3 initGemPos;

        private TweenPosition tweenTransferCoinPos;

        private TweenPosition tweenTransferGemPos;

        private TweenColor tweenTransferCoinColor;

        private TweenColor tweenTransferGemColor;

        private Definition def;
        private Configuration config;

        bool moreGemsPressed;

        /// <summary>
        /// Defaults only; each TransferPressed overwrites both values with the pressed package's
        /// amounts.
        /// </summary>
        int transferGemNum = 1;

        int transferCoinsNum = 100;
		
        public override void SetupUI(Hashtable pAttributeHash)
        {
                foreach (Definition packageDef in Manager.PackageConfig.GetTransferPackageList())
                {
                        ((TransferPackage)Instantiate(transferPackage)).SetupPackage(packageDef, package, TransferPressed);
                }
                // Both effect labels must carry a TweenPosition and a TweenColor, because
                // TransferPressed uses all four without null checks.
                tweenTransferCoinPos = transferCoinEffect.GetComponent<TweenPosition>();
                tweenTransferGemPos = transferGemEffect.GetComponent<TweenPosition>();
                tweenTransferCoinColor = transferCoinEffect.GetComponent<TweenColor>();
                tweenTransferGemColor = transferGemEffect.GetComponent<TweenColor>();
        }

        public override void FinishHide()
        {
                base.FinishHide();
                // The shop opens only after this popup has finished hiding, and the flag is
                // cleared so a later hide does not open it again.
                if (moreGemsPressed)
                {
                        Manager.PopupManager.ShowPopup(PopupType.Shop, null, null);
                        moreGemsPressed = false;
                }
        }

        private void GetGemsPressed()
        {
                OnClickClose(gameObject);
                moreGemsPressed = true;
        }

        void EndCoinPosTransfer()
        {
                // Restarts both colour tweens from their start; TransferPressed leaves them reset
                // and disabled.
                tweenTransferCoinColor.Reset();
                tweenTransferCoinColor.enabled = true;
                tweenTransferGemColor.Reset();
                tweenTransferGemColor.enabled = true;
        }

        private void TransferPressed(int gemNum, int coinNum)
        {
                transferCoinsNum = coinNum;
                transferGemNum = gemNum;
                // The transfer needs a non-zero gem cost no larger than the current gems. With 5
                // gems, a cost of 3 animates, while a cost of 4 with 3 gems, or any cost of 0,
                // shows the message instead.
                if (Manager.UserProfileManager.GetSelectedProfile().Gems >= transferGemNum && transferGemNum != 0)
                {
                        // The animation starts from the gem and coin counts as they stand at the
                        // press.
                        coinInfo.SetupCoinAnimation(Manager.UserProfileManager.GetSelectedProfile().Gems, Manager.UserProfileManager.GetSelectedProfile().Coins);
					
                        transferGemEffect.text = "- " + transferGemNum.ToString();
                        transferCoinEffect.text = "+ " + transferCoinsNum.ToString();
						
                        // Reset then enable replays the position tweens from the start on every
                        // press; the colour tweens stay off, holding their start colour, until
                        // EndCoinPosTransfer.
                        tweenTransferCoinPos.Reset();
                        tweenTransferCoinPos.enabled = true;
                        tweenTransferGemPos.Reset();
                        tweenTransferGemPos.enabled = true;
						
                        tweenTransferCoinColor.Reset();
                        tweenTransferCoinColor.enabled = false;
                        tweenTransferGemColor.Reset();
                        tweenTransferGemColor.enabled = false;

                        Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Button02);
                }
                else
                {
                        Localization localize = Localization.instance;
                        Hashtable ht = new Hashtable();
                        ht.Add(ATTKEY_POPUP_TITLE, localize.Get("txt_NotEnoughGemsTitle"));
                        ht.Add(ATTKEY_POPUP_MSG, localize.Get("txt_NotEnoughGemsMsg"));
                        ht.Add(ATTKEY_POPUP_ICON, "icon_caution");
                        ht.Add(ATTKEY_POPUP_YES_BTN_LABLE, " ");
                        ht.Add(ATTKEY_POPUP_NO_BTN_LABLE, " ");
                        // The close button is hidden, so the message offers only its yes and no
                        // buttons.
                        ht.Add(ATTKEY_POPUP_CLOSE_BTN_VISIBLE, "false");
                        Manager.PopupManager.ShowPopup(PopupType.Message, ShopPopupResponse, ht);
                }
        }

        private void ShopPopupResponse(PopupResponse response)
        {
                // Only Confirm acts, opening the shop with no callback or attributes; Cancel and
                // Close do nothing.
                switch (response)
                {
                        case PopupResponse.Confirm:
                                Manager.PopupManager.ShowPopup(PopupType.Shop, null, null);
                                break;
                        case PopupResponse.Cancel:
                                break;
                        case PopupResponse.Close:
                                break;
                }
        }
}
