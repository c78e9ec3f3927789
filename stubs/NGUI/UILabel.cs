// Stand-in for NGUI's UILabel: holds its text, draws nothing.
using UnityEngine;

public class UILabel : UIWidget
{
	public string text = "";
	public int lineWidth;
}
