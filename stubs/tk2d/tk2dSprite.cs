// Stand-in for 2D Toolkit's tk2dSprite: holds the sprite it is set to, draws nothing.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	string spriteName;

	public void SetSprite(string name)
	{
		spriteName = name;
	}

	public void ForceBuild()
	{
	}
}
