/*
 * Shows one tutorial step described by a Definition passed in the attribute hash. Show and Hide
 * skip any animation and call the animation-end hooks directly. FinishHide disables the panel and
 * destroys the object, so each instance shows one step. LoadDialog sets the face, slides the
 * character to the left or right show point and places the dialog box, and then dialogBoxMoveEnd
 * fills the message and reveals Next when a label is defined. NextPressed either reports Close and
 * hides, or reports Confirm and stays open.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class TutorialPopup : BasicPopup
{
        /// <summary>
        /// Local x positions; LoadDialog slides the character to the left or right show point.
        /// </summary>
        public const int CHAR_SHOW_LPOINTX = -124;

        public const int CHAR_HIDE_LPOINTX = -650;

        public const int CHAR_SHOW_RPOINTX = 124;

        public const int CHAR_HIDE_RPOINTX = 650;
        private const string RESOURCE_STAGE_VO_DIR = "Sound/VO/tutorial/";

        [SerializeField]
        private UIButton nextButton;

        [SerializeField]
        private UILabel nextButtonLabel;

        [SerializeField]
        private UISprite charSprite;

        [SerializeField]
        private TweenPosition dialogBox;

        [SerializeField]
        private TweenPosition charTween;
		
        private Definition def;
        private TutorialConfiguration config;

        private TutorialType tType;

        private ArrayList tutorialList;
        int tutorialIndex;

        private AudioSource playingSfx;

        public override PopupType GetPopupType()
        {
                return PopupType.Hints;
        }

        /// <summary>
        /// No animation: isShowing is set, isReady stays false, and the screen plane object is
        /// active but its component stays disabled until FinishShow enables it.
        /// </summary>
        public override void Show()
        {
                GetComponent<UIPanel>().enabled = true;
                screenPlane.enabled = false;
                screenPlane.gameObject.active = true;
                isShowing = true;
                isReady = false;
                OnShowAnimationEnd();
        }

        public override void Hide()
        {
                // isReady is cleared before the hide completes, so Next-driven hides and other
                // guarded actions stop here; isShowing is not changed.
                screenPlane.enabled = false;
                isReady = false;
                OnHideAnimationEnd();
        }

        public override void SetupUI(Hashtable pAttributeHash)
        {
                base.SetupUI(pAttributeHash);
                // The hash must hold a Definition under UpgradePopup's definition key, because
                // LoadDialog reads def without checking it.
                def = (Definition)pAttributeHash[UpgradePopup.ATTKEY_POPUP_DEFINITION];
                // The lambda drops the clicked object and cannot be unsubscribed, so each SetupUI
                // call on one instance adds another NextPressed per click.
                UIEventListener.Get(nextButton.gameObject).onClick += go => NextPressed();
                LoadDialog();
        }

        public override void FinishShow()
        {
                screenPlane.enabled = true;
                base.FinishShow();
        }



        public override void FinishHide()
        {
                // After the panel and screen plane are turned off and the base hide finishes, the
                // object is destroyed, ending this instance.
                GetComponent<UIPanel>().enabled = false;
                screenPlane.gameObject.active = false;
                base.FinishHide();
                Destroy(this.gameObject);
        }

        private void LoadDialog()
        {
                UILabel message = messageObject.GetComponent<UILabel>();
                // The Next button and message start hidden; only dialogBoxMoveEnd shows them
                // again, and only when their attributes exist.
                nextButton.gameObject.active = false;
                nextButtonLabel.text = string.Empty;
                message.enabled = false;
		
                // Each optional attribute is checked for null before GetAttributeValue reads it.
                if (def.AttributeMap["tutorFace"] != null)
                {
                        charSprite.spriteName = def.GetAttributeValue("tutorFace");
                        charSprite.MakePixelPerfect();
                }
			
                string charDir = string.Empty;
                if (def.AttributeMap["charDirection"] != null)
                {
                        charDir = def.GetAttributeValue("charDirection");
                }

                // Only the exact value "RIGHT" uses the right side; any other value, or none, puts
                // the character on the left, turned 180° about Y.
                if (charDir == "RIGHT")
                {
                        charSprite.transform.eulerAngles = new Vector3(0, 0, 0);
                        // The character slides only when it is not already at the target, starting
                        // from where it is; for example, it moves from −124 to 124 when a step
                        // switches sides. y and z are kept.
                        if (charSprite.cachedTransform.localPosition.x != CHAR_SHOW_RPOINTX)
                        {
                                charTween.from = charSprite.cachedTransform.localPosition;
                                charTween.to = new Vector3(CHAR_SHOW_RPOINTX, charSprite.cachedTransform.localPosition.y, charSprite.cachedTransform.localPosition.z);
                                charTween.Reset();
                                charTween.enabled = true;
                        }
                }
                else
                {
                        charSprite.transform.eulerAngles = new Vector3(0, -180, 0);
                        if (charSprite.cachedTransform.localPosition.x != CHAR_SHOW_LPOINTX)
                        {
                                charTween.from = charSprite.cachedTransform.localPosition;
                                charTween.to = new Vector3(CHAR_SHOW_LPOINTX, charSprite.cachedTransform.localPosition.y, charSprite.cachedTransform.localPosition.z);
                                charTween.Reset();
                                charTween.enabled = true;
                        }
                }
			
                if (def.AttributeMap["dialogPosition"] != null)
                {
                        // Expects "x,y" parsed with the invariant culture, so "10.5,-200" places
                        // the box at (10.5, −200, 0). Any other count of parts leaves the box
                        // where it is, and text that is not a number throws. Every branch
                        // continues to dialogBoxMoveEnd.
                        string[] goPos = def.GetAttributeValue("dialogPosition").Split(new char[]{','});
                        if (goPos.Length == 2)
                        {
                                dialogBox.cachedTransform.localPosition = new Vector3(float.Parse(goPos [0], CultureInfo.InvariantCulture), float.Parse(goPos [1], CultureInfo.InvariantCulture), 0);
                                dialogBoxMoveEnd();
                        }
                        else
                        {
                                dialogBoxMoveEnd();
                        }
                }
                else
                {
                        dialogBoxMoveEnd();
                }

        }

        private void dialogBoxMoveEnd()
        {
                UILabel message = messageObject.GetComponent<UILabel>();
                if (def.AttributeMap["message"] != null)
                {
                        if (def.AttributeMap["messageTag"] != null)
                        {
                                string localTag = string.Empty;
                                string selectedHeroKey = Manager.UserProfileManager.GetSelectedHero();
                                // Hero1 to Hero3 pick a localized hero name that replaces the
                                // message's format placeholder; any other hero key selects no name
                                // tag.
                                if (selectedHeroKey == "Hero1")
                                        localTag = "txt_Hero01Name";
                                if (selectedHeroKey == "Hero2")
                                        localTag = "txt_Hero02Name";
                                if (selectedHeroKey == "Hero3")
                                        localTag = "txt_Hero03Name";

                                message.text = string.Format(Localization.instance.Get(def.GetAttributeValue("message")), Localization.instance.Get(localTag));
                        }
                        else
                        {
                                message.text = Localization.instance.Get(def.GetAttributeValue("message"));
                        }
                        message.enabled = true;
                }


                // Without nextButtonLabel the button stays hidden for this step. The label is
                // shown as written, not localized as the message is.
                if (def.AttributeMap["nextButtonLabel"] != null)
                {
                        nextButtonLabel.text = def.GetAttributeValue("nextButtonLabel");
                        // With a sound attribute, any clip held in playingSfx is stopped first; an
                        // exception from that is logged and does not stop the button from
                        // appearing.
                        if (def.AttributeMap["sound"] != null)
                        {
                                try
                                {
                                        if (playingSfx != null)
                                        {
                                                playingSfx.Stop();
                                        }
                                }
                                catch (System.Exception ex)
                                {
                                        Debug.LogError("** EXCEPTION " + ex.Message);
                                        Debug.Log("Fail to play SFX");
                                }
                        }
                        nextButton.gameObject.active = true;
                }
        }

        /// <summary>
        /// Coroutine that reveals the Next button after the given number of seconds.
        /// </summary>
        private IEnumerator WaitToActivateButton(float length)
        {
                yield return new WaitForSeconds(length);
                nextButton.gameObject.active = true;
        }

        private void NextPressed()
        {
                // With nextSection the opener gets Close and this popup hides. Without it, the
                // opener gets Confirm and the popup stays showing.
                if (def.AttributeMap["nextSection"] != null)
                {
                        if (responseHandler != null)
                                responseHandler(PopupResponse.Close);

                        Manager.PopupManager.HidePopup(this.showTicket);
                }
                else
                {
                        if (responseHandler != null)
                                responseHandler(PopupResponse.Confirm);
                }
        }
}
