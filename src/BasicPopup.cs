/*
 * Builds and runs a modal NGUI popup whose content comes from a Hashtable of mostly string
 * attributes. SetupPopUp stores the response handler and show ticket, and SetupUI then applies
 * position, text, visibility and scale to whichever child controls are assigned. Show and Hide
 * play a scale tween whose end callback reports to Manager.PopupManager, and FinishShow and
 * FinishHide update the flags and notify the handler; FinishHide also destroys the popup. Confirm,
 * cancel, close and the back button act only while isReady and isShowing are both true. Each
 * reports a PopupResponse before asking the manager to hide this popup by its ticket.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class BasicPopup:MonoBehaviour
{
	/// <summary>
	/// Keys of the attribute Hashtable passed to SetupPopUp. Every value is read as a string except
	/// PopupHandler, which must hold a PopupHandler delegate, and PopupShowTicket, which must hold
	/// a boxed int.
	/// </summary>
	public const string ATTKEY_POPUP_TYPE = "PopupType";
	public const string ATTKEY_POPUP_SHOW_TICKET = "PopupShowTicket";
	public const string ATTKEY_POPUP_HANDLER = "PopupHandler";
	
	public const string ATTKEY_POPUP_POS = "PopupPosition";
	
	public const string ATTKEY_POPUP_ICON = "PopupIcon";
	public const string ATTKEY_POPUP_ICON_POS = "PopupIconPosition";
	
	public const string ATTKEY_POPUP_TITLE = "Title";
	public const string ATTKEY_POPUP_SUBTITLE = "SubTitle";
	public const string ATTKEY_POPUP_TITLE_POS = "TitlePosition";
	public const string ATTKEY_POPUP_TITLE_SCALE = "TitleScale";
	public const string ATTKEY_POPUP_TITLE_VISIBLE = "TitleVisible";
	
	public const string ATTKEY_POPUP_MSG = "Message";
	public const string ATTKEY_POPUP_MSG_VISIBLE = "MessageVisible";
	public const string ATTKEY_POPUP_MSG_POS = "MessagePosition";
	public const string ATTKEY_POPUP_MSG_SCALE = "MessageScale";
	public const string ATTKEY_POPUP_MSG_WIDTH = "MessageLineWidth";
	public const string ATTKEY_POPUP_MSG_PIVOT = "MessagePivot";
	
	public const string ATTKEY_POPUP_YES_BTN_LABLE = "ConfirmButtonLabel";
	public const string ATTKEY_POPUP_YES_BTN_VISIBLE = "ConfirmButtonVisible";
	public const string ATTKEY_POPUP_YES_BTN_POS = "ConfirmButtonPosition";
	
	public const string ATTKEY_POPUP_NO_BTN_LABLE = "CancelButtonLabel";
	public const string ATTKEY_POPUP_NO_BTN_VISIBLE = "CancelButtonVisible";
	public const string ATTKEY_POPUP_NO_BTN_POS = "CancelButtonPosition";
	
	public const string ATTKEY_POPUP_CLOSE_BTN_VISIBLE = "CloseButtonVisible";
	public const string ATTKEY_POPUP_CLOSE_BTN_POS = "CloseButtonPosition";
	
	public delegate void PopupHandler(PopupResponse response);
	
	[SerializeField] protected PopupType popupType;
	
	/// <summary>
	/// Passed to Manager.PopupManager.HidePopup so the manager can tell which popup asked to close.
	/// </summary>
	public int showTicket;
	public PopupHandler responseHandler;
	
	/// <summary>
	/// Selects the label component type used throughout SetupUI: UISysFontLabel when true, UILabel
	/// when false. The attribute meaning of the scale keys differs between the two.
	/// </summary>
	public bool useSysFont;
	
	// flags
	protected bool skipAnimation;
	protected bool isReady;//true is popup fully shown
	/// <summary>
	/// Set by Show and cleared only in FinishHide; together with isReady it gates every click and
	/// back-button response.
	/// </summary>
	protected bool isShowing;
	
	// Controls
	[SerializeField] protected GameObject popupTweenerObject;
	[SerializeField] protected UISprite screenPlane;
	[SerializeField] protected UISprite icon;
	[SerializeField] protected GameObject titleObject;
	[SerializeField] protected GameObject messageObject;
	[SerializeField] protected GameObject confirmBtnGO;
	[SerializeField] protected GameObject cancelBtnGO;
	[SerializeField] protected GameObject closeBtnGO;
	
	#region getter, setter.
	public bool SkipAnimation
	{
		get{ return this.skipAnimation;}
		set{ this.skipAnimation = value;}
	}
	public bool IsReady
	{
		get{ return this.isReady;}
		set{ this.isReady = value;}
	}
	#endregion
	
	public virtual PopupType GetPopupType()
	{
		return popupType;
	}
	
	#region unity methods
	/// <summary>
	/// Handlers are attached only for buttons that are assigned, so the click handlers can
	/// dereference their own button field without a null check.
	/// </summary>
	protected virtual void OnEnable()
	{
		if(confirmBtnGO)
		{
			UIEventListener.Get(confirmBtnGO).onClick += OnClickConfirm;
		}
		if(cancelBtnGO)
		{
			UIEventListener.Get(cancelBtnGO).onClick += OnClickCancel;
		}
		if(closeBtnGO)
		{
			UIEventListener.Get(closeBtnGO).onClick += OnClickClose;
		}
	}
	
	protected virtual void OnDisable()
	{
	}
	#endregion
	
	#region setup method
	/// <summary>
	/// A null hash leaves the popup unconfigured and isReady unchanged. The ticket key is required:
	/// casting a missing entry to int throws, and this happens before SetupUI runs.
	/// </summary>
	public virtual void SetupPopUp (Hashtable pAttributeHash)
	{
		if( pAttributeHash != null)
		{
			if( pAttributeHash.ContainsKey(ATTKEY_POPUP_HANDLER))
			{
				this.responseHandler = (PopupHandler)pAttributeHash[ATTKEY_POPUP_HANDLER];
			}
			
			this.showTicket = (int)pAttributeHash[ATTKEY_POPUP_SHOW_TICKET];
			
			SetupUI( pAttributeHash);
			
			// Show clears this again, so after setup it stays true only until the popup starts
			// showing.
			this.isReady = true;
		}
	}
	
	/// <summary>
	/// Every position value is "x,y" parsed with the invariant culture and placed at z = -1. For
	/// example, "120,-45.5" gives (120, -45.5, -1), while "120" or "1,2,3" does not split into
	/// exactly two parts and is ignored. Visibility values go through bool.Parse, so they must be
	/// "true" or "false" in any letter case. Any other text throws.
	/// </summary>
	public virtual void SetupUI (Hashtable pAttributeHash)
	{
		if( pAttributeHash.ContainsKey(ATTKEY_POPUP_POS))
		{
			string[] position = ((string)pAttributeHash[ATTKEY_POPUP_POS]).Split(',');
			
			if( position.Length == 2)
			{
				popupTweenerObject.transform.localPosition = new Vector3(float.Parse(position[0], CultureInfo.InvariantCulture), float.Parse(position[1], CultureInfo.InvariantCulture), -1);
			}
		}
		
		// When the icon key is absent, the icon is hidden rather than left showing its previous
		// sprite.
		if( icon)
		{
			if( pAttributeHash.ContainsKey(ATTKEY_POPUP_ICON))
			{
				icon.spriteName = (string)pAttributeHash[ATTKEY_POPUP_ICON];
				icon.MakePixelPerfect();
				
				
				// The icon position is only read when an icon sprite was supplied.
				if( pAttributeHash.ContainsKey(ATTKEY_POPUP_ICON_POS))
				{
					string[] position = ((string)pAttributeHash[ATTKEY_POPUP_ICON_POS]).Split(',');
			
					if( position.Length == 2)
					{
						icon.cachedTransform.localPosition = new Vector3(float.Parse(position[0], CultureInfo.InvariantCulture), float.Parse(position[1], CultureInfo.InvariantCulture), -1);
					}
				}
			}
			else
			{
				icon.enabled = false;
			}
		}
		if(titleObject)
		{
			if(useSysFont)
			{
				UISysFontLabel title = titleObject.GetComponent<UISysFontLabel>();
				if(title)
				{
					// Visibility defaults to shown. Text, position and scale are applied only when
					// the label ends up enabled and a title is supplied.
					if(pAttributeHash.ContainsKey(ATTKEY_POPUP_TITLE_VISIBLE))
					{
						title.enabled = bool.Parse((string)pAttributeHash[ATTKEY_POPUP_TITLE_VISIBLE]);
					}
					else
					{
						title.enabled = true;
					}
					if(title.enabled && pAttributeHash.ContainsKey(ATTKEY_POPUP_TITLE))
					{
						title.Text = (string)pAttributeHash[ATTKEY_POPUP_TITLE];
						
						if( pAttributeHash.ContainsKey(ATTKEY_POPUP_TITLE_POS))
						{
							string[] position = ((string)pAttributeHash[ATTKEY_POPUP_TITLE_POS]).Split(',');
					
							if( position.Length == 2)
							{
								title.cachedTransform.localPosition = new Vector3(float.Parse(position[0], CultureInfo.InvariantCulture), float.Parse(position[1], CultureInfo.InvariantCulture), -1);
							}
						}
						
						// For the system-font label the scale is a single integer font size, e.g.
						// "24". A comma-separated value such as "24,24" makes int.Parse throw.
						if( pAttributeHash.ContainsKey(ATTKEY_POPUP_TITLE_SCALE))
						{
							string scale = (string)pAttributeHash[ATTKEY_POPUP_TITLE_SCALE];
							title.FontSize = int.Parse(scale);
						}
						
						title.MakePixelPerfect();
					}
					
				}
			}
			else
			{
				UILabel title = titleObject.GetComponent<UILabel>();
				if(title)
				{
					if(pAttributeHash.ContainsKey(ATTKEY_POPUP_TITLE_VISIBLE))
					{
						title.enabled = bool.Parse((string)pAttributeHash[ATTKEY_POPUP_TITLE_VISIBLE]);
					}
					else
					{
						title.enabled = true;
					}
					if(title.enabled && pAttributeHash.ContainsKey(ATTKEY_POPUP_TITLE))
					{
						title.text = (string)pAttributeHash[ATTKEY_POPUP_TITLE];
						
						if( pAttributeHash.ContainsKey(ATTKEY_POPUP_TITLE_POS))
						{
							string[] position = ((string)pAttributeHash[ATTKEY_POPUP_TITLE_POS]).Split(',');
					
							if( position.Length == 2)
							{
								title.cachedTransform.localPosition = new Vector3(float.Parse(position[0], CultureInfo.InvariantCulture), float.Parse(position[1], CultureInfo.InvariantCulture), -1);
							}
						}
						
						// For UILabel the scale is "x,y" applied to the transform with z set to
						// -1; "1.2,1.2" enlarges the title by 20%.
						if( pAttributeHash.ContainsKey(ATTKEY_POPUP_TITLE_SCALE))
						{
							string[] scale = ((string)pAttributeHash[ATTKEY_POPUP_TITLE_SCALE]).Split(',');
					
							if( scale.Length == 2)
							{
								title.cachedTransform.localScale = new Vector3(float.Parse(scale[0], CultureInfo.InvariantCulture), float.Parse(scale[1], CultureInfo.InvariantCulture), -1);
							}
						}
					}
					
				}
			}
		}
		
		if(messageObject)
		{
			if(useSysFont)
			{
				UISysFontLabel message = messageObject.GetComponent<UISysFontLabel>();
				if(message)
				{
					if(pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG_VISIBLE))
					{
						message.enabled = bool.Parse((string)pAttributeHash[ATTKEY_POPUP_MSG_VISIBLE]);
					}
					else
					{
						message.enabled = true;
					}
					if(message.enabled && pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG))
					{
						message.Text = (string)pAttributeHash[ATTKEY_POPUP_MSG];
						
						if( pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG_POS))
						{
							string[] position = ((string)pAttributeHash[ATTKEY_POPUP_MSG_POS]).Split(',');
					
							if( position.Length == 2)
							{
								message.cachedTransform.localPosition = new Vector3(float.Parse(position[0], CultureInfo.InvariantCulture), float.Parse(position[1], CultureInfo.InvariantCulture), -1);
							}
						}
						
						// Here only the first number is used, and only when at least two parts
						// exist: "20,20" sets font size 20, while "20" alone changes nothing.
						if( pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG_SCALE))
						{
							string scaleString = (string)pAttributeHash[ATTKEY_POPUP_MSG_SCALE];
							
							string[] scale = scaleString.Split(',');
							if(scale.Length > 1)
							{
								message.FontSize = int.Parse(scale[0]);
							}
						}
						
						// The width must be an integer string; it caps the line width in pixels
						// before wrapping.
						if(pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG_WIDTH))
						{
							int lineWidth = int.Parse((string)pAttributeHash[ATTKEY_POPUP_MSG_WIDTH]);
	    					message.MaxWidthPixels = lineWidth;
						}
						// Parsing ignores case, so "topleft" and "TopLeft" both select
						// UIWidget.Pivot.TopLeft. An unknown name throws.
						if(pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG_PIVOT))
						{
							UIWidget.Pivot po = (UIWidget.Pivot)System.Enum.Parse( typeof( UIWidget.Pivot ), (string)pAttributeHash[ATTKEY_POPUP_MSG_PIVOT], true );
	    					message.pivot = po;
						}
					}
					
				}
			}
			else
			{
				UILabel message = messageObject.GetComponent<UILabel>();
				if(message)
				{
					if(pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG_VISIBLE))
					{
						message.enabled = bool.Parse((string)pAttributeHash[ATTKEY_POPUP_MSG_VISIBLE]);
					}
					else
					{
						message.enabled = true;
					}
					if(message.enabled && pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG))
					{
						message.text = (string)pAttributeHash[ATTKEY_POPUP_MSG];
						
						if( pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG_POS))
						{
							string[] position = ((string)pAttributeHash[ATTKEY_POPUP_MSG_POS]).Split(',');
					
							if( position.Length == 2)
							{
								message.cachedTransform.localPosition = new Vector3(float.Parse(position[0], CultureInfo.InvariantCulture), float.Parse(position[1], CultureInfo.InvariantCulture), -1);
							}
						}
						
						// The UILabel branch uses the same two-part "x,y" transform scale as the
						// title.
						if( pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG_SCALE))
						{
							string[] scale = ((string)pAttributeHash[ATTKEY_POPUP_MSG_SCALE]).Split(',');
							if( scale.Length == 2)
							{
								message.cachedTransform.localScale = new Vector3(float.Parse(scale[0], CultureInfo.InvariantCulture), float.Parse(scale[1], CultureInfo.InvariantCulture), -1);
							}
						}
						
						if(pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG_WIDTH))
						{
							int lineWidth = int.Parse((string)pAttributeHash[ATTKEY_POPUP_MSG_WIDTH]);
	    					message.lineWidth = lineWidth;
						}
						if(pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG_PIVOT))
						{
							UIWidget.Pivot po = (UIWidget.Pivot)System.Enum.Parse( typeof( UIWidget.Pivot ), (string)pAttributeHash[ATTKEY_POPUP_MSG_PIVOT], true );
	    					message.pivot = po;
						}
					}
				
				}
			}
		}
		
		
		
		// The button's own visibility is decided first, and its label and position are set only if
		// it ended up active.
		if(confirmBtnGO)
		{
			if(pAttributeHash.ContainsKey(ATTKEY_POPUP_YES_BTN_VISIBLE))
			{
				bool b = bool.Parse((string)pAttributeHash[ATTKEY_POPUP_YES_BTN_VISIBLE]);
				confirmBtnGO.SetActive(b);
			}
			else
			{
				confirmBtnGO.SetActive(true);
			}
			
			if(confirmBtnGO.gameObject.active)
			{
				if(useSysFont)
				{
					UISysFontLabel label = (UISysFontLabel)confirmBtnGO.GetComponentInChildren(typeof(UISysFontLabel));
					if(label)
					{
						// A supplied label sets both the localize key and the displayed text, so
						// the label must carry a UIEnhancedLocalize component. Without the key,
						// the localized "txt_Yes" text is used.
						if(pAttributeHash.ContainsKey(ATTKEY_POPUP_YES_BTN_LABLE))
						{
							label.GetComponent<UIEnhancedLocalize>().textKey = (string)pAttributeHash[ATTKEY_POPUP_YES_BTN_LABLE];
							label.Text = (string)pAttributeHash[ATTKEY_POPUP_YES_BTN_LABLE];
						}
						else
						{
							label.Text = Localization.instance.Get("txt_Yes");
						}
						
						if( pAttributeHash.ContainsKey(ATTKEY_POPUP_YES_BTN_POS))
						{
							string[] position = ((string)pAttributeHash[ATTKEY_POPUP_YES_BTN_POS]).Split(',');
				
							if( position.Length == 2)
							{
								confirmBtnGO.transform.localPosition = new Vector3(float.Parse(position[0], CultureInfo.InvariantCulture), float.Parse(position[1], CultureInfo.InvariantCulture), -1);
							}
						}
					}
				}
				else
				{
					UILabel label = (UILabel)confirmBtnGO.GetComponentInChildren(typeof(UILabel));
					if(label)
					{
						if(pAttributeHash.ContainsKey(ATTKEY_POPUP_YES_BTN_LABLE))
						{
							label.GetComponent<UIEnhancedLocalize>().textKey = (string)pAttributeHash[ATTKEY_POPUP_YES_BTN_LABLE];
							label.text = (string)pAttributeHash[ATTKEY_POPUP_YES_BTN_LABLE];
						}
						else
						{
							label.text = Localization.instance.Get("txt_Yes");
						}
						
						if( pAttributeHash.ContainsKey(ATTKEY_POPUP_YES_BTN_POS))
						{
							string[] position = ((string)pAttributeHash[ATTKEY_POPUP_YES_BTN_POS]).Split(',');
				
							if( position.Length == 2)
							{
								confirmBtnGO.transform.localPosition = new Vector3(float.Parse(position[0], CultureInfo.InvariantCulture), float.Parse(position[1], CultureInfo.InvariantCulture), -1);
							}
						}
					}
				}
			}
		}
		
		if(cancelBtnGO)
		{
			if(pAttributeHash.ContainsKey(ATTKEY_POPUP_NO_BTN_VISIBLE))
			{
				bool b = bool.Parse((string)pAttributeHash[ATTKEY_POPUP_NO_BTN_VISIBLE]);
				cancelBtnGO.SetActive(b);
			}
			else
			{
				cancelBtnGO.SetActive(true);
			}
			
			if(cancelBtnGO.gameObject.active)
			{
				if(useSysFont)
				{
					UISysFontLabel label = (UISysFontLabel)cancelBtnGO.GetComponentInChildren(typeof(UISysFontLabel));
					if(label)
					{
						// Mirrors the confirm button, with "txt_No" as the default text.
						if(pAttributeHash.ContainsKey(ATTKEY_POPUP_NO_BTN_LABLE))
						{
							label.GetComponent<UIEnhancedLocalize>().textKey = (string)pAttributeHash[ATTKEY_POPUP_NO_BTN_LABLE];
							label.Text = (string)pAttributeHash[ATTKEY_POPUP_NO_BTN_LABLE];
						}
						else
						{
							label.Text = Localization.instance.Get("txt_No");
						}
						
						if( pAttributeHash.ContainsKey(ATTKEY_POPUP_NO_BTN_POS))
						{
							string[] position = ((string)pAttributeHash[ATTKEY_POPUP_NO_BTN_POS]).Split(',');
				
							if( position.Length == 2)
							{
								cancelBtnGO.transform.localPosition = new Vector3(float.Parse(position[0], CultureInfo.InvariantCulture), float.Parse(position[1], CultureInfo.InvariantCulture), -1);
							}
						}
					}
				}
				else
				{
					UILabel label = (UILabel)cancelBtnGO.GetComponentInChildren(typeof(UILabel));
					if(label)
					{
						if(pAttributeHash.ContainsKey(ATTKEY_POPUP_NO_BTN_LABLE))
						{
							label.GetComponent<UIEnhancedLocalize>().textKey = (string)pAttributeHash[ATTKEY_POPUP_NO_BTN_LABLE];
							label.text = (string)pAttributeHash[ATTKEY_POPUP_NO_BTN_LABLE];
						}
						else
						{
							label.text = Localization.instance.Get("txt_No");
						}
						
						if( pAttributeHash.ContainsKey(ATTKEY_POPUP_NO_BTN_POS))
						{
							string[] position = ((string)pAttributeHash[ATTKEY_POPUP_NO_BTN_POS]).Split(',');
				
							if( position.Length == 2)
							{
								cancelBtnGO.transform.localPosition = new Vector3(float.Parse(position[0], CultureInfo.InvariantCulture), float.Parse(position[1], CultureInfo.InvariantCulture), -1);
							}
						}
					}
				}
			}
		}
		
		
		// The close button has no label; only its visibility and position are configurable.
		if(closeBtnGO)
		{
			if(pAttributeHash.ContainsKey(ATTKEY_POPUP_CLOSE_BTN_VISIBLE))
			{
				bool b = bool.Parse((string)pAttributeHash[ATTKEY_POPUP_CLOSE_BTN_VISIBLE]);
				closeBtnGO.SetActive(b);
			}
			else
			{
				closeBtnGO.SetActive(true);
			}
			
			if(closeBtnGO.gameObject.active)
			{
				if( pAttributeHash.ContainsKey(ATTKEY_POPUP_CLOSE_BTN_POS))
				{
					string[] position = ((string)pAttributeHash[ATTKEY_POPUP_CLOSE_BTN_POS]).Split(',');
			
					if( position.Length == 2)
					{
						closeBtnGO.transform.localPosition = new Vector3(float.Parse(position[0], CultureInfo.InvariantCulture), float.Parse(position[1], CultureInfo.InvariantCulture), -1);
					}
				}
			}
		}
	}
	#endregion
	
	
	#region show / hide method
	/// <summary>
	/// The GameObject must have a UIPanel, since it is enabled without a null check. isReady stays
	/// false for the whole tween, so input is ignored until FinishShow runs.
	/// </summary>
	public virtual void Show()
	{
		this.GetComponent<UIPanel>().enabled = true;
		if(screenPlane)
		{
			screenPlane.enabled = true;
			screenPlane.gameObject.active = true;
		}
		
		this.isShowing = true;
		this.isReady = false;
		
		if(popupTweenerObject)
		{
			// NGUI invokes the method named in callWhenFinished on eventReceiver when the tween
			// ends. Reset restarts the tween from its beginning before it is enabled. Without a
			// tween object, the end callback runs at once.
			UITweener t = GetShowAnimation(popupTweenerObject);
			t.eventReceiver = this.gameObject;
			t.callWhenFinished = "OnShowAnimationEnd";
			t.Reset();
			t.enabled = true;
		}
		else
		{
			OnShowAnimationEnd();
		}
	}
	/// <summary>
	/// isShowing stays true here and is cleared in FinishHide, but clearing isReady is enough to
	/// block further clicks while the hide tween plays.
	/// </summary>
	public virtual void Hide()
	{
		if(screenPlane)
		{
			screenPlane.enabled = false;
		}
		
		this.isReady = false;
		
		if(popupTweenerObject)
		{
			UITweener t = GetHideAnimation(popupTweenerObject);
			t.eventReceiver = this.gameObject;
			t.callWhenFinished = "OnHideAnimationEnd";
			t.Reset();
			
			t.enabled = true;
		}
		else
		{
			OnHideAnimationEnd();
		}
	}
	
	public virtual void OnShowAnimationEnd()
	{
		Manager.PopupManager.OnPopupShowFinished (this);
	}

	public virtual void OnHideAnimationEnd()
	{
		Manager.PopupManager.OnPopupHideFinished (this);
	}
	
	public virtual void FinishShow()
	{
		if(screenPlane)
		{
			screenPlane.enabled = true;
		}
		isReady = true;

		if(responseHandler != null)
		{
			responseHandler(PopupResponse.FinishShow);
		}
	}
	
	/// <summary>
	/// The handler is notified before Destroy, so it can still read this popup's state. Once this
	/// method returns, the component is scheduled for destruction and must not be reused.
	/// </summary>
	public virtual void FinishHide()
	{
		if(this.GetComponent<UIPanel>() != null)
		{
			this.GetComponent<UIPanel>().enabled = false;
		}
		if(screenPlane)
		{
			screenPlane.gameObject.active = false;
		}
		isShowing = false;
		
		if(responseHandler != null)
		{
			responseHandler(PopupResponse.FinishHide);
		}
		
		GameObject.Destroy(this.gameObject);

	}
	
	#endregion
	
	#region button handlers
	/// <summary>
	/// Clicks from a hidden button, or one whose collider is disabled, are dropped. The handler
	/// receives the response before HidePopup is requested.
	/// </summary>
	public virtual void OnClickConfirm (GameObject go)
	{
		if(!confirmBtnGO.active || !confirmBtnGO.collider.enabled)
		{
			return;
		}
		
		if(isReady && isShowing)
		{
			if(responseHandler != null)
			{
				responseHandler(PopupResponse.Confirm);
			}
			Manager.PopupManager.HidePopup(showTicket);
		}
	}
	
	public virtual void OnClickCancel (GameObject go)
	{
		if(!cancelBtnGO.active || !cancelBtnGO.collider.enabled)
		{
			return;
		}
		
		if(isReady && isShowing)
		{
			if(responseHandler != null)
			{
				responseHandler(PopupResponse.Cancel);
			}
			Manager.PopupManager.HidePopup(showTicket);
		}
	}
	
	public virtual void OnClickClose (GameObject go)
	{
		if(!closeBtnGO.active || !closeBtnGO.collider.enabled)
		{
			return;
		}
		
		if(isReady && isShowing)
		{
			if(responseHandler != null)
			{
				responseHandler(PopupResponse.Close);
			}
			Manager.PopupManager.HidePopup(showTicket);
		}
	}
	#endregion

	#region Animation
	/// <summary>
	/// Any existing UITweener is removed first, so only the new tween drives the scale. The added
	/// key makes the curve reach 1.1 at 80% of 0.3 s, or 0.24 s, giving a scale of about 0.01 +
	/// 0.99 × 1.1 ≈ 1.099 before settling at 1.
	/// </summary>
	public virtual UITweener GetShowAnimation(GameObject pGameObject)
	{
		if(pGameObject.GetComponent<UITweener>() != null)
		{
			Radical.RemoveComponent(pGameObject, typeof(UITweener));
		}
		
		TweenScale t = popupTweenerObject.AddComponent<TweenScale>();
		
		t.enabled = false;
		t.method = UITweener.Method.Linear;
		t.style = UITweener.Style.Once;
		
		t.animationCurve.AddKey(new Keyframe(0.8f, 1.1f));
		t.from = Vector3.one * 0.01f;
		t.to = Vector3.one;
		t.duration = 0.3f;
		
		return t;
	}
	
	/// <summary>
	/// Reverse of the show tween: the key at 20% with value -0.1 first grows the scale to about 1 +
	/// 0.99 × 0.1 ≈ 1.099 at 0.06 s, then shrinks it to 0.01.
	/// </summary>
	public virtual UITweener GetHideAnimation(GameObject pGameObject)
	{
		if(pGameObject.GetComponent<UITweener>() != null)
		{
			Radical.RemoveComponent(pGameObject, typeof(UITweener));
		}
		
		TweenScale t = popupTweenerObject.AddComponent<TweenScale>();
		
		t.enabled = false;
		t.method = UITweener.Method.Linear;
		t.style = UITweener.Style.Once;
		
		t.animationCurve.AddKey(new Keyframe(0.2f, -0.1f));
		t.from = Vector3.one;
		t.to = Vector3.one * 0.01f;
		t.duration = 0.3f;
		
		return t;
	}
	#endregion
	
	/// <summary>
	/// Behaves like a cancel click but skips the button checks. Returning true means the press was
	/// consumed; false lets the caller handle it, for example while a tween is still playing.
	/// </summary>
	public virtual bool HandleBackButtonDown()
	{
        if(this.isReady && this.isShowing)
        {
        	if(responseHandler != null)
			{
				responseHandler(PopupResponse.Cancel);
			}
            Manager.PopupManager.HidePopup(showTicket);
            return true;
        }

        return false;
	}
}
