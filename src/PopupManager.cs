/*
 * Shows and stacks UI popups under a scene object named "PopupRoot". Popup templates are keyed by
 * PopupType int, loaded from PopupRoot's preload list in Awake and after each level load, plus any
 * added by AddPopController. Every ShowPopup overload builds an attribute Hashtable and ends in
 * the Hashtable overload. That overload clones the template under the popup camera, assigns a
 * ticket, and records it in a ticket map and an ordered ticket list that acts as a stack.
 * isPopping blocks new shows until a popup reports back through OnPopupShowFinished or
 * OnPopupHideFinished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class PopupManager : MonoBehaviour 
{
	public const string KEY_POPUP_TYPE ="PopupType";
	public const string POPUP_RESOURCE_PATH = "Popup/";
	/// <summary>
	/// popupPrefabs maps type to template and popupSequence maps ticket to live instance.
	/// popupListSequence keeps tickets in show order, with the last entry on top.
	/// </summary>
	Dictionary<int, BasicPopup>	popupPrefabs;
	Dictionary<int, BasicPopup>	popupSequence;
	List<int>					popupListSequence;
	
	GameObject					popupRoot;
	PopupRoot					popupMono;
	Camera						popupCam;

	InGameObjectCollector		uiCollector;
	
	bool						isPopping;
	
	public UIRoot uiRoot { get { return popupRoot ? popupRoot.GetComponent<UIRoot>() : null; } }
	public Camera PopupCamera {get{return popupCam;}}
	public InGameObjectCollector UICollector  { get { return uiCollector; } }
	public bool IsShowing { get { return (popupListSequence.Count  >0 ); } }
	public bool IsPopping { get { return isPopping; } }
	
	public int NumOfPopupOnTop()
	{
		return popupSequence.Count;
	}

	public void Awake()
	{
		popupPrefabs = new Dictionary<int, BasicPopup>();
		popupSequence = new Dictionary<int, BasicPopup>();
		popupListSequence = new List<int>();
		
		popupRoot = GameObject.Find("PopupRoot");
		// Without a PopupRoot the component disables itself, and the guarded methods below return
		// early.
		if(popupRoot == null) {
			this.enabled = false;
			return;
		} else {
			this.enabled = true;
		}
		
		popupMono = popupRoot.GetComponent<PopupRoot>();
		foreach(BasicPopup pop in popupMono.preloadPopupList)
		{
			// Dictionary.Add throws if the preload list holds two popups of the same type;
			// AddPopController skips duplicates instead.
			popupPrefabs.Add((int)pop.GetPopupType() , pop);
		}

		uiCollector = popupRoot.GetComponent<InGameObjectCollector>();
		popupCam = popupRoot.GetComponentInChildren<Camera>();
	}	
	
	/// <summary>
	/// After each scene load this rebinds to the new PopupRoot, forgets all tracked popups and
	/// templates, and reloads templates from the new preload list. Resetting isPopping stops a show
	/// that the load interrupted from blocking later popups.
	/// </summary>
	public void OnLevelWasLoaded(int level)
	{
		popupRoot = GameObject.Find("PopupRoot");
		if(popupRoot == null) {
			this.enabled = false;
		} else {
			this.enabled = true;
			popupMono = popupRoot.GetComponent<PopupRoot>();
			
			uiCollector = popupRoot.GetComponent<InGameObjectCollector>();
			
			popupCam = popupRoot.GetComponentInChildren<Camera>();
			
			// clear all current popups
			try {
				popupSequence.Clear ();
			} catch (System.Exception err){
				Debug.Log ("Exception on clear popupSequence "+err.Message);
			}
			try {
				popupListSequence.Clear ();
			} catch (System.Exception err) {
				Debug.Log ("Exception on clear popupSequence "+err.Message);
			}
			if(popupPrefabs != null){
				popupPrefabs.Clear();
			}else{
				popupPrefabs = new Dictionary<int, BasicPopup>();
			}

			foreach(BasicPopup pop in popupMono.preloadPopupList) {
				popupPrefabs.Add((int)pop.GetPopupType() , pop);
			}
			
			isPopping = false;
		}
	}
	
	//Custom popup can be added by level
	public void AddPopController(BasicPopup pc)
	{
		if (popupPrefabs == null) {
			popupPrefabs = new Dictionary<int, BasicPopup> ();
		}
		if (!popupPrefabs.ContainsKey ((int)pc.GetPopupType ())) {
			popupPrefabs.Add ((int)pc.GetPopupType (), pc);
		}
	}
	
	public BasicPopup ShowPopup(PopupType pType)
	{
		return ShowPopup(pType,null);
	}
	
	public BasicPopup ShowPopup(PopupType pType, BasicPopup.PopupHandler pReceiver)
	{
		return ShowPopup(pType, pReceiver , null);
	}
	
	public BasicPopup ShowPopup(PopupType pType, BasicPopup.PopupHandler pReceiver ,Hashtable pAttributeHash)
	{
		if(pAttributeHash == null) {
			pAttributeHash = new Hashtable();
		}
		// A KEY_POPUP_TYPE entry the caller already put in the table takes precedence over pType.
		if(!pAttributeHash.ContainsKey(KEY_POPUP_TYPE)) {
			pAttributeHash.Add(KEY_POPUP_TYPE, pType);
			
		}
		
		return ShowPopup( pReceiver ,pAttributeHash);		
	}
	
	public BasicPopup ShowPopup(BasicPopup.PopupHandler pReceiver, Hashtable pAttributeHash)
	{
		if(pAttributeHash == null) {
			pAttributeHash = new Hashtable();
		}
		
		// Hashtable.Add throws if the passed table already holds a handler entry.
		if(pReceiver != null) {
			pAttributeHash.Add(BasicPopup.ATTKEY_POPUP_HANDLER, pReceiver);	
		}
	
		return ShowPopup(pAttributeHash);
	}
	
	/// <summary>
	/// Returns null when disabled, while another popup is still showing, or when the table has no
	/// type. The type may be a PopupType or a string parsed case-insensitively; Enum.Parse throws
	/// on unknown names.
	/// </summary>
	public BasicPopup ShowPopup(Hashtable pAttributeHash) {

		if (!this.enabled || isPopping) {
			return null;
		}
		
		if(pAttributeHash == null) {
			return null;
		}
		
		if(!pAttributeHash.ContainsKey(KEY_POPUP_TYPE)) {
			return null;
		}
		
		PopupType type;
		if (pAttributeHash[KEY_POPUP_TYPE].GetType() == typeof(PopupType)) {
			type = (PopupType)pAttributeHash[KEY_POPUP_TYPE];
		} else {
			type = (PopupType)System.Enum.Parse(typeof(PopupType), ((string)pAttributeHash[KEY_POPUP_TYPE]), true);
		}
		
		int ticket = GetNewTicket(type);
		
		if(popupPrefabs.ContainsKey((int)type))
		{
			isPopping = true;
			
			// The table must not already hold a show ticket, or Add throws.
			pAttributeHash.Add(BasicPopup.ATTKEY_POPUP_SHOW_TICKET,ticket);

			BasicPopup pc = (BasicPopup) GameObject.Instantiate( popupPrefabs[(int)type] );
			Radical.SetParent(pc.gameObject, popupCam.gameObject);
			pc.gameObject.transform.localScale = Vector3.one;
			pc.SetupPopUp(pAttributeHash);
			
			// A popup placed on layer n gets z = -10n. With one popup open on layer 0,
			// GetLastPopupZ returns 1, so the new popup sits at z -10, in front of it.
			pc.transform.localPosition = new Vector3( 0, 0, - GetLastPopupZ() * 10);
			
			pc.Show();
			
			popupSequence.Add(ticket, pc );
			popupListSequence.Add(ticket);

			return pc ;
		}
		
		return null;
	}
	
	/// <summary>
	/// A ticket is the type times 100 plus the next layer. For example, type 7 with top ticket 1203
	/// gives layer 1203 % 100 + 1 = 4, so the ticket is 704.
	/// </summary>
	public int GetNewTicket(PopupType pType)
	{
		int newTicket = (int) pType * 100;
		newTicket += GetLastPopupZ();
		return newTicket;
	}
	
	/// <summary>
	/// Returns the top popup's layer plus one, taken from its ticket's last two digits, or 0 when
	/// nothing is open.
	/// </summary>
	public int GetLastPopupZ()
	{
		if(popupListSequence.Count < 1) return 0;
		int result = popupListSequence[popupListSequence.Count-1];
		return result % 100 + 1;
	}
	
	/// <summary>
	/// Calls Hide and drops the ticket from both collections. M3Wrapper's refresh runs afterwards
	/// even when the ticket is unknown.
	/// </summary>
	public void HidePopup(int ticket)
	{
		if (!this.enabled) {
			return;
		}
		
		if(popupSequence.ContainsKey(ticket))
		{
			BasicPopup target = popupSequence[ticket] ;
			target.Hide();
			popupSequence.Remove(ticket);
			
			
			for(int i = 0 ; i < popupListSequence.Count ; i++)
			{
				if(popupListSequence[i] == ticket) {
					popupListSequence.Remove(popupListSequence[i]);	
				}
			}
			
		}
		Manager.M3Wrapper.GetCreditsAndMessages();

	}	
	
	public BasicPopup GetPopupByTicket(int ticket)
	{
		if (popupSequence.ContainsKey(ticket))
		{
			return popupSequence[ticket];
		}
		return null;
	}
	
	public bool HideLastPopup()
	{
		if (!this.enabled) {
			return false;
		}
		
		if(popupSequence.Count < 1 ||popupListSequence.Count < 1) return false;
		
		// Only the top-of-stack ticket is considered; true means it was found and hidden.
		int ticket = popupListSequence[popupListSequence.Count -1];
		
		if(popupSequence.ContainsKey(ticket))
		{
			HidePopup(ticket);
			return true;	
		}
		return false;
	}
	
	/// <summary>
	/// Searches every open popup, not in stack order. Dictionary enumeration order decides which
	/// match is returned when several share a type.
	/// </summary>
	public BasicPopup GetPopupByType(PopupType pType)
	{
		if (!this.enabled) {
			return null;
		}
		
		if(popupSequence.Count < 1 ||popupListSequence.Count < 1) return null;
		
		foreach (BasicPopup pop in popupSequence.Values)
		{
			if (pop.GetPopupType() == pType) 
			{
				return pop;
			}
		}
		
		return null;
	}
	
	public bool ForceHidePopup(PopupType pType)
	{
		
		BasicPopup pop = GetPopupByType(pType);
		if (pop == null)
		{
			return false;
		}
		HidePopup(pop.showTicket);
		return true;
	}
	
	/// <summary>
	/// Popups call these when their show or hide completes, which lets ShowPopup accept new
	/// requests again.
	/// </summary>
	public void OnPopupShowFinished(BasicPopup sender)
	{
		isPopping = false;
		sender.FinishShow();
	}
	
	public void OnPopupHideFinished(BasicPopup sender)
	{
		isPopping = false;
		sender.FinishHide();
	}
	
	/// <summary>
	/// The back button goes only to the top popup and returns its answer. False means no popup
	/// handled it.
	/// </summary>
	public bool HandleBackButtonDown()
	{
		if (!this.enabled) {
			return false;
		}
		
		if(popupSequence.Count < 1 ||popupListSequence.Count < 1) return false;
		
		int ticket = popupListSequence[popupListSequence.Count -1];
		
		if(popupSequence.ContainsKey(ticket))
		{
			BasicPopup pc = popupSequence[ticket];
			return pc.HandleBackButtonDown();
		}
		return false;
	}
}
