// Stand-in for NGUI's Localization: reads `key = value` language files from Resources/Localization/, looks keys up and keeps the chosen language in PlayerPrefs.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	const string KEY_LANGUAGE = "Language";

	static Localization mInstance;

	// The language files; each one's name is its language.
	public TextAsset[] languages = new TextAsset[0];

	string mLanguage;
	Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	public static Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				GameObject go = new GameObject("Localization");
				DontDestroyOnLoad(go);
				mInstance = go.AddComponent<Localization>();
			}
			return mInstance;
		}
	}

	void Awake()
	{
		if (mInstance == null) mInstance = this;
	}

	// Without a choice yet, the one kept in PlayerPrefs, else the first of the languages; a choice is kept there.
	public string currentLanguage
	{
		get
		{
			if (string.IsNullOrEmpty(mLanguage) && languages != null && languages.Length > 0) currentLanguage = PlayerPrefs.GetString(KEY_LANGUAGE, languages[0].name);
			return mLanguage;
		}
		set
		{
			if (mLanguage == value) return;
			mLanguage = value;
			PlayerPrefs.SetString(KEY_LANGUAGE, value);
			mDictionary = Load(value);
		}
	}

	// The current language's text for the key, else the key.
	public string Get(string key)
	{
		string text;
		if (key == null || currentLanguage == null || !mDictionary.TryGetValue(key, out text)) return key;
		return text;
	}

	// The text for the key in the language at that index of the languages, else the key.
	public string Get(string key, int languageIndex)
	{
		string text;
		if (key == null || !Load(languages[languageIndex].name).TryGetValue(key, out text)) return key;
		return text;
	}

	static Dictionary<string, string> Load(string language)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		TextAsset asset = string.IsNullOrEmpty(language) ? null : Resources.Load("Localization/" + language, typeof(TextAsset)) as TextAsset;
		if (asset == null) return dictionary;
		foreach (string line in asset.text.Split('\n'))
		{
			int equals = line.IndexOf('=');
			if (equals < 0 || line.TrimStart().StartsWith("//")) continue;
			dictionary[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
		}
		return dictionary;
	}
}
