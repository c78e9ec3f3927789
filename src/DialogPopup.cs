/*
 * Shows a sequence of dialog messages in a speech-bubble popup, one per confirm tap, with optional
 * voice-over clips. SetupUI reads position, bubble style, arrow and the message tables from the
 * attribute hash and sets the index to 1. FinishShow then displays that first message. Messages
 * and clips are looked up by the index turned into a string, so the tables are keyed "1", "2" and
 * so on up to their count. OnClickConfirm first completes a message still being typed, then
 * advances, and after the last message reports Confirm and hides the popup; Hide stops any clip
 * still playing.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class DialogPopup : BasicPopup {
	public const string ATTKEY_POPUP_MSG_LIST = "MessageList";
	public const string ATTKEY_POPUP_MSG_VO_LIST = "MessageVOList";
	public const string ATTKEY_POPUP_ARROW_POINT = "ArrowPoint";
	public const string ATTKEY_POPUP_ARROW_DIRECTION = "ArrowDirection";
	public const string ATTKEY_POPUP_BOSS_DIALOG = "BossDialog";
	
	private const string RESOURCE_STAGE_VO_DIR = "Sound/VO/Story/";
	
	/// <summary>
	/// Localization keys by message number as a string; LoadNextMessage treats Count as the last
	/// index, so with keys "1","2","4" the count is 3 and message 4 is never reached.
	/// </summary>
	private Hashtable messageHash;
	/// <summary>
	/// Optional voice-over clip names under the same string keys; it may stay null, which
	/// LoadMessage checks.
	/// </summary>
	private Hashtable messageVOHash;
	/// <summary>
	/// One-based position in messageHash; stays 0 unless SetupUI received a message list.
	/// </summary>
	private uint currentMsgIndex = 0;
	
	[SerializeField]
	private TypewriterEffectAdv		typeEffect;
	[SerializeField]
	private UISprite 				arrowPoint;
	[SerializeField]
	private UISprite 				baseSprite;
	
	[SerializeField]
	private GameObject 				pauseBut;
	
	/// <summary>
	/// Source returned by the last voice-over Play call, kept so the next message or Hide can stop
	/// it.
	/// </summary>
	AudioSource playingSfx = null;
	
	public override PopupType GetPopupType()
	{
		return PopupType.Dialog;
	}
	
	public override void SetupUI(Hashtable pAttributeHash)
	{
		// position ................................
		if (pAttributeHash.ContainsKey(ATTKEY_POPUP_POS))
		{
			string src = (string)pAttributeHash[ATTKEY_POPUP_POS];
			string[] Token = src.Split(',');
			if (Token.Length == 2)
			{
				// Expects "x,y"; any other token count leaves the position unchanged, and z is
				// fixed at -1.
				popupTweenerObject.transform.localPosition = new Vector3(float.Parse(Token[0], CultureInfo.InvariantCulture), float.Parse(Token[1], CultureInfo.InvariantCulture), -1f);
			}
		}
		
		// boss frame ...........................
		if (pAttributeHash.ContainsKey(ATTKEY_POPUP_BOSS_DIALOG))
		{
			if (useSysFont) {
				UISysFontLabel 		ksfMessage	= messageObject.GetComponent<UISysFontLabel>();
				ksfMessage.color = Color.white;
			} else {
				UILabel 		message		= messageObject.GetComponent<UILabel>();
				message.color = Color.white;
			}
			
			if (arrowPoint && baseSprite) {
				arrowPoint.spriteName = "gra_bubbleBOSS_arrow";
				baseSprite.spriteName = "gra_bubbleBOSS_base";
			}
		}
		
		// set arrow point .........................
		if (arrowPoint)
		{
			if (pAttributeHash.ContainsKey(ATTKEY_POPUP_ARROW_POINT))
			{
				// The literal value DISABLE hides the arrow; anything else is parsed by
				// StringToVector3 as a local position.
				if ((string)pAttributeHash[ATTKEY_POPUP_ARROW_POINT] == "DISABLE") {
					arrowPoint.enabled = false;
				} else {
					arrowPoint.enabled = true;
					arrowPoint.transform.localPosition = StringToVector3((string)pAttributeHash[ATTKEY_POPUP_ARROW_POINT], ',');
						
					if (pAttributeHash.ContainsKey(ATTKEY_POPUP_ARROW_DIRECTION)) {
						// Direction is applied as world Euler angles, not local ones.
						arrowPoint.cachedTransform.eulerAngles = StringToVector3((string)pAttributeHash[ATTKEY_POPUP_ARROW_DIRECTION], ',');
					}
				}
			}
		}
		
		// set icon and arrow ....................
		if (icon)
		{
			if (pAttributeHash.ContainsKey(ATTKEY_POPUP_ICON))
			{
				icon.enabled = true;
				
				arrowPoint.enabled = true;
				arrowPoint.cachedTransform.localPosition = new Vector3(-316f, 0.5f, 0);
				arrowPoint.cachedTransform.eulerAngles = new Vector3(0, 180, 0);
			}
		}
		
		// set messageHash ...........................
		if (pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG_LIST))
		{
			messageHash = (Hashtable)pAttributeHash[ATTKEY_POPUP_MSG_LIST];
			Debug.Log("messageHash init" + messageHash.Count);
			
			if (pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG_VO_LIST))
			{
				messageVOHash = (Hashtable)pAttributeHash[ATTKEY_POPUP_MSG_VO_LIST];
				Debug.Log("messageVOHash init" + messageVOHash.Count);
			}
			
			currentMsgIndex = 1;
		}
		
		if (!useSysFont) {
			// The typewriter is reused if present, otherwise added, and left disabled here;
			// OnClickConfirm uses its enabled flag to choose between ShowAll and advancing.
			typeEffect = messageObject.gameObject.GetComponent<TypewriterEffectAdv>();
			if(typeEffect == null)
				typeEffect = messageObject.gameObject.AddComponent<TypewriterEffectAdv>();
			typeEffect.enabled = false;
		}
	}
	
	public override void FinishShow() {
		base.FinishShow();
		
		LoadMessage(currentMsgIndex);
	}
	
	public override void Hide()
	{
		if (playingSfx != null) {
			playingSfx.Stop();
		}
		
		base.Hide();
	}

	public bool LoadNextMessage()
	{
		// Advances while below Count: with 3 messages the index goes 1 to 2 to 3, and the call at
		// 3 returns false so the caller can finish.
		if (currentMsgIndex < messageHash.Count) {
			currentMsgIndex += 1;
			LoadMessage(currentMsgIndex);
			return true;
		} else {
			return false;
		}
	}
	
	public bool LoadPrevMessage()
	{
		// Index 1 is the first message, so going back stops there.
		if (currentMsgIndex > 1) {
			currentMsgIndex -= 1;
			LoadMessage(currentMsgIndex);
			return true;
		} else {
			return false;
		}
	}
	
	public void LoadMessage(uint index)
	{
		if (messageObject && !useSysFont)
		{
			UILabel liteMessage = messageObject.GetComponent<UILabel>();
			
			// Escaped "\n" sequences in the localized text become real line breaks on this path
			// only; a missing key or disabled label skips typing entirely.
			if (liteMessage.enabled && messageHash.ContainsKey(index.ToString())) {
				typeEffect.StartTyping(liteMessage, Localization.instance.Get((string)messageHash[index.ToString()]).Replace("\\n", "\n"));
			}
		} else if (messageObject) {
			UISysFontLabel 		message		= messageObject.GetComponent<UISysFontLabel>();
			message.Text = Localization.instance.Get((string)messageHash[index.ToString()]);
		}
		
		if (messageVOHash != null && messageVOHash.ContainsKey(index.ToString()))
		{
			// start sound
			Debug.Log("messageVOHash play " + messageVOHash[index.ToString()]);
			string fileName = null;
			try
			{
				// The previous clip is stopped before the next one starts, so two message clips do
				// not overlap.
				if (playingSfx != null) {
					playingSfx.Stop();
				}
				
				fileName = RESOURCE_STAGE_VO_DIR + messageVOHash[index.ToString()];
				// Clip path is the story voice directory plus the table value; any exception here
				// is logged and the text still shows.
				AudioClip dialogSfx = (AudioClip)Resources.Load(fileName);
				playingSfx = Manager.Audio.Play(dialogSfx);
			}
			catch (System.Exception e)
			{
				Debug.LogError("** EXCEPTION " + fileName + "\n" + e.Message);
				Debug.Log("Fail to play SFX");
			}
		}
	}
	
	public override void OnClickConfirm(GameObject go)
	{
		if (!confirmBtnGO.active || !confirmBtnGO.collider.enabled) {
			return;
		}
		
		if (isReady && isShowing) {
			// A tap while text is typing reveals the whole message; the next tap advances.
			if (!useSysFont && typeEffect.enabled) {
				typeEffect.ShowAll();
				return;
			} else if (LoadNextMessage() == false) {
				if (responseHandler != null) {
					responseHandler(PopupResponse.Confirm);
				}
				
				Manager.PopupManager.HidePopup(showTicket);
			}
		}
	}
	
	/// <summary>
	/// Returns false for every back-button press; the popup performs no action of its own for it.
	/// </summary>
	public override bool HandleBackButtonDown() {
		return false;
	}
	
	/// <summary>
	/// Parses "x,y" (z = 0) or "x,y,z" with the invariant culture, e.g. "10,-5" gives (10, -5, 0);
	/// any other token count yields Vector3.zero.
	/// </summary>
	private Vector3 StringToVector3(string src, char sepChar)
	{
		string[] Token = src.Split(sepChar);
		Vector3 vec = Vector3.zero;
		if (Token.Length == 2)
		{
			vec.x = float.Parse(Token[0], CultureInfo.InvariantCulture);
			vec.y = float.Parse(Token[1], CultureInfo.InvariantCulture);
			vec.z = 0;
		}
		if (Token.Length == 3)
		{
			vec.x = float.Parse(Token[0], CultureInfo.InvariantCulture);
			vec.y = float.Parse(Token[1], CultureInfo.InvariantCulture);
			vec.z = float.Parse(Token[2], CultureInfo.InvariantCulture);
		}
		return vec;
	}
}
