// Stand-in for NGUI's UIWidget: holds colour, depth and pivot, draws nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		Left,
		Center,
	}

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int depth;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	public Transform cachedTransform { get { return transform; } }

	// Snaps the widget to whole pixels; there is no texture to size it by.
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = cachedTransform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		cachedTransform.localPosition = pos;
	}
}
