// Stand-in for NGUI's UITable: lays its active children out in rows of `columns` cells.
using UnityEngine;

public class UITable : MonoBehaviour
{
	public int columns;
	public Vector2 padding;
	public bool repositionNow;

	// No widget is measured here, so every child takes a cell of this size.
	public float cellWidth = 100f;
	public float cellHeight = 100f;

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	// Columns of 0 put every child in one row.
	public void Reposition()
	{
		int i = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf) continue;
			int x = columns > 0 ? i % columns : i;
			int y = columns > 0 ? i / columns : 0;
			float px = padding.x + x * (cellWidth + 2f * padding.x);
			float py = padding.y + y * (cellHeight + 2f * padding.y);
			child.localPosition = new Vector3(px, -py, child.localPosition.z);
			i++;
		}
	}
}
