/*
 * Builds the language selection row. On enable it labels one button per available language, hides
 * extra buttons and highlights the current language; a click on a different language stores it and
 * reloads the options scene. Button order maps directly onto GameLanguage values, so button i
 * selects language i.
 */
using UnityEngine;

public class LanguageButtonControl : MonoBehaviour
{
	[SerializeField]
	private UIButtonEventDispatcher[]	langButtonDispatchers;
	[SerializeField]
	private UISprite						currentLangBar;
	
	private Color highlightColor = new Color(241.0f/256.0f, 53.0f/256.0f, 232.0f/256.0f);
	
	private void OnEnable()
	{
		foreach (UIButtonEventDispatcher dispatcher in langButtonDispatchers) {
			dispatcher.ClickHandler += HandleLanguageButtonClick;
		}
		
		// Set up language buttons
		for (int index = 0; index < langButtonDispatchers.Length; index++) {
			// Buttons past the number of localization languages are deactivated together with
			// their children.
			if (index < Localization.instance.languages.Length) {
				langButtonDispatchers[index].ClickHandler += HandleLanguageButtonClick;
				
				UISysFontLabel langLabel = langButtonDispatchers[index].GetComponentInChildren<UISysFontLabel>();
				if (langLabel != null) {
					// Label text comes from key txt_Eng fetched with the button index passed to
					// Get.
					langLabel.Text = Localization.instance.Get("txt_Eng", index);
				}
				
				if (Manager.UserProfileManager.CurrentLanguage == (GameLanguage)index) {
					// The highlight bar moves onto the current language's button, and that
					// button's label is tinted.
					currentLangBar.cachedTransform.localPosition = langButtonDispatchers[index].transform.localPosition;
					if (langLabel != null) {
						langLabel.color = highlightColor;
					}
				}
			} else {
				langButtonDispatchers[index].gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	private void HandleLanguageButtonClick(GameObject sender)
	{
		for (int index = 0; index < langButtonDispatchers.Length; index++) {
			if (sender == langButtonDispatchers[index].gameObject) {
				// Clicking the already selected language does nothing.
				if (Manager.UserProfileManager.CurrentLanguage != (GameLanguage)index) {
					OnSelectedLanguage(index);
				}
				
				break;
			}
		}
	}
	
	private void OnSelectedLanguage(int langIndex)
	{
		Manager.UserProfileManager.CurrentLanguage = (GameLanguage)langIndex;
		// Localization receives the enum member's name as its language string.
		Localization.instance.currentLanguage = System.Enum.GetName(typeof(GameLanguage), Manager.UserProfileManager.CurrentLanguage);
		
		// The Option scene is reloaded behind a loading screen once the language is stored.
		Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.Option);
	}
}
