// Stand-in for NGUI's TweenAlpha: fades the first widget on its object or below it.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIWidget widget;

	protected override void OnUpdate(float factor)
	{
		if (widget == null) widget = GetComponentInChildren<UIWidget>();
		if (widget != null) widget.alpha = Mathf.Lerp(from, to, factor);
	}
}
