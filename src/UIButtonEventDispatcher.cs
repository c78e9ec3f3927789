using UnityEngine;

/// <summary>
/// Turns NGUI's button messages on its object into events: OnClick raises ClickHandler,
/// OnPress(false) (the touch released) raises ReleaseHandler.
/// </summary>
public class UIButtonEventDispatcher : MonoBehaviour
{
	public delegate void ButtonEventHandler(GameObject sender);
	
	public event ButtonEventHandler ClickHandler;
	public event ButtonEventHandler ReleaseHandler;
	
	void OnClick()
	{
		if (ClickHandler != null)
		{
			ClickHandler(gameObject);
		}
	}
	
	void OnPress(bool isPressed)
	{
		if (!isPressed && ReleaseHandler != null)
		{
			ReleaseHandler(gameObject);
		}
	}
}
