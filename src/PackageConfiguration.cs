/*
 * Loads the shop package definitions on Awake and splits them by packageType into a coin list and
 * a transfer list. Each getter loads the data first if loading has not finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The shop's packages: coin packages (packageType Coin) and gem-to-coin transfers (packageType Transfer).
/// </summary>
public class PackageConfiguration : Configuration, IConfiguration
{
	public TextAsset packageDefinitionXmlName;
	
	private const string	KEY_PACKAGE_TYPE		= "packageType";
	private const string	PACKAGE_TYPE_COIN		= "Coin";
	private const string	PACKAGE_TYPE_TRANSFER	= "Transfer";
	
	private ArrayList	coinPackageList;
	private ArrayList	transferPackageList;
	
	void Awake()
	{
		this.configType = ConfigType.Package;
		LoadDefinitions();
	}
	
	public void LoadDefinitions()
	{
		DefinitionXMLName	= this.packageDefinitionXmlName;
		
		base.ParseDefinitions();
		
		Dictionary<string, string>	attribs	= new Dictionary<string, string>();
		attribs.Add(KEY_PACKAGE_TYPE, PACKAGE_TYPE_COIN);
		coinPackageList		= filterByAttributeMap(attribs);
		// Overwriting the single key switches the filter to Transfer; calling Add here would
		// throw, because the key is already present.
		attribs[KEY_PACKAGE_TYPE]	= PACKAGE_TYPE_TRANSFER;
		transferPackageList	= filterByAttributeMap(attribs);
		
		DefinitionsLoaded = true;
	}
	
	public ArrayList GetCoinPackageList()
	{
		if (!DefinitionsLoaded)
		{
			LoadDefinitions();
		}
		return coinPackageList;
	}
	
	public ArrayList GetTransferPackageList()
	{
		if (!DefinitionsLoaded)
		{
			LoadDefinitions();
		}
		return transferPackageList;
	}
}
