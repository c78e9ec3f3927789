using UnityEngine;

/// <summary>
/// Localizes the label on its object, a UILabel or a UISysFontLabel, from its text key.
/// Without a key the label's own text is taken as the key.
/// </summary>
public class UIEnhancedLocalize : MonoBehaviour
{
	public string textKey;
	
	private bool started = false;
	
	void OnEnable()
	{
		if (started)
		{
			Localize();
		}
	}
	
	void Start()
	{
		started = true;
		Localize();
	}
	
	private void Localize()
	{
		UILabel label = GetComponent<UILabel>();
		UISysFontLabel sysFontLabel = GetComponent<UISysFontLabel>();
		
		if (string.IsNullOrEmpty(textKey))
		{
			if (label != null)
			{
				textKey = label.text;
			}
			else if (sysFontLabel != null)
			{
				textKey = sysFontLabel.Text;
			}
		}
		
		string text = Localization.instance.Get(textKey);
		
		if (label != null)
		{
			label.text = text;
		}
		if (sysFontLabel != null)
		{
			sysFontLabel.Text = text;
		}
	}
}
