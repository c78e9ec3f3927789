/// <summary>
/// The languages, named as their Localization files are.
/// </summary>
public enum GameLanguage
{
	English,
	French,
	German,
}
