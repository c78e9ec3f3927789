using UnityEngine;
using System.Collections;

/// <summary>
/// Message popup settings by name: each object's attributes are the popup's attributes,
/// its title and message given as localization keys.
/// </summary>
public class PopupConfiguration : Configuration, IConfiguration
{
	public TextAsset popupDefinitionXmlName;
	
	void Awake()
	{
		this.configType = ConfigType.Popup;
		LoadDefinitions();
	}
	
	public void LoadDefinitions()
	{
		DefinitionXMLName	= this.popupDefinitionXmlName;
		
		base.ParseDefinitions();
		
		DefinitionsLoaded = true;
	}
	
	/// <summary>
	/// The attribute Hashtable a popup is shown with, title and message in the current language.
	/// </summary>
	public Hashtable GetMessageSettingHash(string key)
	{
		Definition	def		= GetDefinitionByInternalKey(key);
		Hashtable	hash	= new Hashtable(def.AttributeMap);
		
		if (hash.ContainsKey(BasicPopup.ATTKEY_POPUP_TITLE))
		{
			hash[BasicPopup.ATTKEY_POPUP_TITLE] = Localization.instance.Get((string)hash[BasicPopup.ATTKEY_POPUP_TITLE]);
		}
		if (hash.ContainsKey(BasicPopup.ATTKEY_POPUP_MSG))
		{
			hash[BasicPopup.ATTKEY_POPUP_MSG] = Localization.instance.Get((string)hash[BasicPopup.ATTKEY_POPUP_MSG]);
		}
		return hash;
	}
}
