// Stand-in for NGUI's UIImageButton: holds its target sprite and the sprite names for its states.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
}
