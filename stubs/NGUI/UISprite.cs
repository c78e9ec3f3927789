// Stand-in for NGUI's UISprite: holds its atlas, sprite name and type, draws nothing.
using UnityEngine;

public class UISprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
	}

	public UIAtlas atlas;
	public string spriteName;
	public Type type = Type.Simple;
}
