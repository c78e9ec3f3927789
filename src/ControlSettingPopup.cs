/*
 * Lets the player pick a control layout: each of the three buttons stores its layout in the user
 * profile and then closes the popup. The click handlers are attached in SetupUI, so these choices
 * only work once it has run.
 */
using UnityEngine;
using System.Collections;

public class ControlSettingPopup:BasicPopup
{
	[SerializeField]protected UIEventListener leftDispatcher;
	[SerializeField]protected UIEventListener RightDispatcher;
	[SerializeField]protected UIEventListener TableDispatcher;

    public override void SetupUI (Hashtable pAttributeHash)
	{
		base.SetupUI( pAttributeHash);
		
		// Each listener is optional. If one is unassigned, its layout cannot be chosen from this
		// popup.
		if( leftDispatcher != null)
		{
			leftDispatcher.onClick += HandleLeftButtonEvent;
		}
		
		if( RightDispatcher != null)
		{
			RightDispatcher.onClick += HandleRightButtonEvent;
		}
		
		if( TableDispatcher != null)
		{
			TableDispatcher.onClick += HandleTabletButtonEvent;
		}
	}	
	
	public void HandleLeftButtonEvent(GameObject sender)
	{
		Manager.UserProfileManager.LayoutSetting = UILayout.PhoneLeft;
		OnClickClose(this.gameObject);
	}
	
	public void HandleRightButtonEvent(GameObject sender)
	{
		Manager.UserProfileManager.LayoutSetting = UILayout.PhoneRight;
		OnClickClose(this.gameObject);
	}
	
	public void HandleTabletButtonEvent(GameObject sender)
	{
		Manager.UserProfileManager.LayoutSetting = UILayout.Tablet01;
		OnClickClose(this.gameObject);
	}
	
	/// <summary>
	/// Every layout button also ends here, so the response handler receives Close whether or not a
	/// layout was picked.
	/// </summary>
	public override void OnClickClose (GameObject go)
	{
		if(responseHandler != null)
		{
			responseHandler(PopupResponse.Close);
		}
			
		Manager.PopupManager.HidePopup(showTicket);
	}
}
