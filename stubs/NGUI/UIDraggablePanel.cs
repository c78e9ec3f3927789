// Stand-in for NGUI's UIDraggablePanel: moves the panel's transform when told to; no dragging input.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
	}

	// Moves by an offset given in world space.
	public void MoveAbsolute(Vector3 absolute)
	{
		Vector3 a = transform.InverseTransformPoint(absolute);
		Vector3 b = transform.InverseTransformPoint(Vector3.zero);
		MoveRelative(a - b);
	}
}
