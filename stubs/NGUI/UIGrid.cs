// Stand-in for NGUI's UIGrid: lays its active children out in a row of fixed-width cells.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;

	public void Reposition()
	{
		int x = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf) continue;
			child.localPosition = new Vector3(x * cellWidth, 0f, child.localPosition.z);
			x++;
		}
	}
}
