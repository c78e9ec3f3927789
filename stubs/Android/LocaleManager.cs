// Stand-in for the device plug-in's LocaleManager: the machine's two-letter language code.
using System.Globalization;

public static class LocaleManager
{
	public static string DeviceLocale()
	{
		return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
	}
}
