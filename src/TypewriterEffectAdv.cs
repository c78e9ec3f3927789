using UnityEngine;

/// <summary>
/// Types a text into a label one character at a time, pausing longer after the end of a sentence or line.
/// Enabled while typing; disables itself once the whole text shows.
/// </summary>
public class TypewriterEffectAdv : MonoBehaviour
{
	public int charsPerSecond = 40;
	
	private UILabel label;
	private string text;
	private int offset = 0;
	private float nextChar = 0f;
	
	public void StartTyping(UILabel pLabel, string pText)
	{
		label = pLabel;
		text = pText;
		offset = 0;
		nextChar = Time.time;
		label.text = string.Empty;
		enabled = true;
	}
	
	public void ShowAll()
	{
		offset = text.Length;
		label.text = text;
		enabled = false;
	}
	
	void Update()
	{
		if (text == null || offset >= text.Length)
		{
			enabled = false;
			return;
		}
		
		if (nextChar <= Time.time)
		{
			charsPerSecond = Mathf.Max(1, charsPerSecond);
			float delay = 1f / charsPerSecond;
			char c = text[offset];
			if (c == '.' || c == '\n' || c == '!' || c == '?')
			{
				delay *= 4f;
			}
			nextChar = Time.time + delay;
			label.text = text.Substring(0, ++offset);
			
			if (offset >= text.Length)
			{
				enabled = false;
			}
		}
	}
}
