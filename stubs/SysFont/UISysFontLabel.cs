// Stand-in for SysFont's UISysFontLabel: a widget holding its text, font size, width and outline colour; draws nothing.
using UnityEngine;

public class UISysFontLabel : UIWidget
{
	public string Text = "";
	public int FontSize;
	public int MaxWidthPixels;
	public Color effectColor = Color.black;
}
