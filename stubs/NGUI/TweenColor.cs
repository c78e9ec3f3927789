// Stand-in for NGUI's TweenColor: tints the first widget on its object or below it.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget widget;

	protected override void OnUpdate(float factor)
	{
		if (widget == null) widget = GetComponentInChildren<UIWidget>();
		if (widget != null) widget.color = Color.Lerp(from, to, factor);
	}
}
