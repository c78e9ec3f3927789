using UnityEngine;

public class AutoHeight : MonoBehaviour
{
	/// <summary>
	/// The size of the game view: the screen's.
	/// </summary>
	public static Vector2 GetMainGameViewSize()
	{
		return new Vector2(Screen.width, Screen.height);
	}
}
