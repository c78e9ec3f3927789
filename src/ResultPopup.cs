/*
 * Shows the end-of-battle result. SetupUI reads an attribute hash to set the title text and
 * colours, the coin total, the battle outcome, the picked item icons laid out in a table, and the
 * background sprites that match the outcome. The outcome is kept in winLose so FinishShow can
 * start the rain effect after a win. The OK button, the Escape key and the back button all close
 * the popup as a confirmation. The show animation slides the popup in from the right.
 */
using UnityEngine;
using System.Collections;
using System;

public class ResultPopup : BasicPopup
{
        /// <summary>
        /// Hash keys for SetupUI; each key it reads is checked with ContainsKey first, so any of
        /// them may be left out.
        /// </summary>
        public const string KEY_BATTLE_RESULT = "BattleResult";

        public const string KEY_RESULT_TITLE = "ResultTitle";

        public const string KEY_AWARD_COIN_NUM = "AwardCoinNum";

        public const string KEY_PICKED_COIN_NUM = "PickedCoinNum";

        public const string KEY_PICKED_ITEM_ICONS = "PickedItemIcons";

        public const string KEY_AWARD_GEM_NUM = "AwardGemNum";

        public const string KEY_PICKED_GEM_NUM = "PickedGemNum";

        public const string KEY_SELECTED_HERO = "SelectedHero";

        [SerializeField]
        private UISysFontLabel resultTitleLabel;

        [SerializeField]
        private Color victoryColor;

        [SerializeField]
        private Color failColor;

        [SerializeField]
        private Color victoryOutlineColor;

        [SerializeField]
        private Color failOutlineColor;

        [SerializeField]
        private UILabel okButtonLabel;

        /// <summary>
        /// SetupUI writes only element 0, so the array must hold at least one label.
        /// </summary>
        [SerializeField]
        private UISysFontLabel[] coinLabels;

        [SerializeField]
        private GameObject okButton;

        [SerializeField]
        private UIPanel itemPanel;

        [SerializeField]
        private UITable itemTable;

        [SerializeField]
        private ResultItem iconPrefab;

        /// <summary>
        /// Element 0 is the main background and element 1 the stamp or band, so two entries are
        /// required.
        /// </summary>
        [SerializeField]
        private tk2dSprite[] bgGroup;

        /// <summary>
        /// Hidden for a win or Done result and shown for a loss.
        /// </summary>
        [SerializeField]
        private tk2dSprite[] cracks;

        [SerializeField]
        private tk2dSpriteCollectionData[] bgData;

        [SerializeField]
        private Transform gemsInfo;

        [SerializeField]
        private Transform coinsInfo;

        [SerializeField]
        private Raining raining;

        private UIPanel[] panelGroup;


        private Definition def;
        private Configuration config;

        /// <summary>
        /// Outcome from the last SetupUI call that carried BattleResult; FinishShow reads it later
        /// to decide on the rain.
        /// </summary>
        private PlayerWinLose winLose;


        public override PopupType GetPopupType()
        {
                return PopupType.Result;
        }

        void Start()
        {
        }

        protected override void OnEnable()
        {
                // okButton must be assigned, but the dispatcher on it is optional.
                UIButtonEventDispatcher btn = okButton.GetComponent<UIButtonEventDispatcher>();
                if (btn != null)
                {
                        btn.ClickHandler += HandleBackButtonClick;
                }
        }

        // Update is called once per frame
        void Update()
        {
                // Escape, which is also the Android back key, confirms just as the OK button does,
                // but only once the popup is ready and showing.
                if (Input.GetKeyUp(KeyCode.Escape))
                {
                        if (this.isReady && this.isShowing)
                        {
                                OnClickConfirm(gameObject);
                        }
                }
        }

        public override void SetupUI(Hashtable pAttributeHash)
        {
                base.SetupUI(pAttributeHash);
                if (resultTitleLabel && pAttributeHash.ContainsKey(KEY_RESULT_TITLE))
                {
                        // The title must match "Victory" or "Fail" exactly; any other value leaves
                        // the label as it was.
                        if (((string)pAttributeHash[KEY_RESULT_TITLE]) == "Victory")
                        {
                                resultTitleLabel.Text = Localization.instance.Get("txt_Victory");
                                resultTitleLabel.color = victoryColor;
                                resultTitleLabel.effectColor = victoryOutlineColor;
                        }
                        else if (((string)pAttributeHash[KEY_RESULT_TITLE]) == "Fail")
                        {
                                resultTitleLabel.Text = Localization.instance.Get("txt_Fail");
                                resultTitleLabel.color = failColor;
                                resultTitleLabel.effectColor = failOutlineColor;
                        }
                }

                // Award and picked coins are added and shown together. Values are parsed from
                // ToString, so ints and numeric strings both work, and non-numeric text throws.
                // For example, award 50 plus picked 12 shows "62", and with neither key present it
                // shows "0".
                int coins = 0;
                if (pAttributeHash.ContainsKey(KEY_AWARD_COIN_NUM))
                {
                        coins += Int32.Parse(pAttributeHash[KEY_AWARD_COIN_NUM].ToString());
                }

                if (pAttributeHash.ContainsKey(KEY_PICKED_COIN_NUM))
                {
                        coins += Int32.Parse(pAttributeHash[KEY_PICKED_COIN_NUM].ToString());
                }
                coinLabels [0].Text = coins.ToString();

                if (pAttributeHash.ContainsKey(KEY_BATTLE_RESULT))
                {
                        // The value must be a boxed PlayerWinLose; item icons are built only for a
                        // Win.
                        winLose = (PlayerWinLose)pAttributeHash[KEY_BATTLE_RESULT];
                        if (winLose == PlayerWinLose.Win)
                        {
                                if (pAttributeHash.ContainsKey(KEY_PICKED_ITEM_ICONS))
                                {
                                        // Comma-separated sprite names without trimming: "a,b"
                                        // gives two icons, and an empty string still yields one
                                        // icon with an empty name.
                                        string[] iconNames = ((string)pAttributeHash[KEY_PICKED_ITEM_ICONS]).Split(new char[]{','});
                                        foreach (string name in iconNames)
                                        {
                                                // Each icon is parented under the table with
                                                // position and scale reset, so the table alone
                                                // decides its layout.
                                                ResultItem resultItem = (ResultItem)Instantiate(iconPrefab);
                                                resultItem.ItemIcon.spriteName = name;
                                                resultItem.ItemIcon.MakePixelPerfect();
                                                resultItem.transform.parent = itemTable.transform;
                                                resultItem.gameObject.transform.localPosition = Vector3.zero;
                                                resultItem.gameObject.transform.localScale = Vector3.one;
                                                UIPanel panel = resultItem.GetComponent<UIPanel>();

                                                // Any UIPanel on the instance is removed, so the
                                                // icon does not keep a panel of its own inside the
                                                // item table.
                                                if (panel != null)
                                                        Destroy(panel);
                                        }
                                        // Called once after all icons are added, so the table
                                        // arranges them in a single pass.
                                        itemTable.Reposition();
                                }
                        }
                }
                // Done uses the victory art as Win does, but only Win builds icons and starts the
                // rain.
                if ((winLose == PlayerWinLose.Win) || (winLose == PlayerWinLose.Done))
                {
                        bgGroup[0].SetSprite("gra_victory");
                        bgGroup [1].SetSprite("gra_victory_stamp");
                        foreach (tk2dSprite crack in cracks)
                        {
                                crack.gameObject.SetActive(false);
                        }
                } else if (winLose == PlayerWinLose.Lose)
                {
                        bgGroup[0].SetSprite("gra_lose");
                        bgGroup[1].SetSprite("deco_band");
                        foreach (tk2dSprite crack in cracks)
                        {
                                crack.gameObject.SetActive(true);
                        }
                }
                // ForceBuild rebuilds the main background after SetSprite before it is shown.
                bgGroup [0].ForceBuild();
                bgGroup[0].gameObject.SetActive(true);


        }

        private void HandleBackButtonClick(GameObject sender)
        {
                OnClickConfirm(sender);
        }

        public override void FinishShow()
        {
                 base.FinishShow();


                // Rain starts only after the show has finished and only for a Win.
                if (winLose == PlayerWinLose.Win)
                {
                        raining.StartRaining = true;
                }
        }


        /// <summary>
        /// Any existing tweener on pGameObject is removed first; a new, disabled TweenPosition is
        /// added to popupTweenerObject and returned for the caller to start. The extra curve key
        /// makes it overshoot: at 80% of the 0.3 s, the value 1.1 places x at 1400 − 1.1 × 1400 =
        /// −140, before it settles at 0.
        /// </summary>
        public override UITweener GetShowAnimation(GameObject pGameObject)
        {
                if (pGameObject.GetComponent<UITweener>() != null)
                {
                        Radical.RemoveComponent(pGameObject, typeof(UITweener));
                }
                TweenPosition ret = popupTweenerObject.AddComponent<TweenPosition>();
                ret.enabled = false;
                ret.method = UITweener.Method.Linear;
                ret.style = UITweener.Style.Once;
                ret.animationCurve.AddKey(new Keyframe(0.8f, 1.1f));
                ret.from = new Vector3(1400, 0, 0);
                ret.to = Vector3.zero;
                ret.duration = 0.3f;
                return ret;
        }

        /// <summary>
        /// Behaves like OK: Confirm goes to the opener and the popup hides. It returns true only
        /// when it acted, so the caller can tell whether the back press was used.
        /// </summary>
        public override bool HandleBackButtonDown()
        {
                if (this.isReady && this.isShowing)
                {
                        if (this.responseHandler != null)
                        {
                                this.responseHandler(PopupResponse.Confirm);
                        }
                        Manager.PopupManager.HidePopup(this.showTicket);
                        return true;
                }
                return false;
        }
	
}
