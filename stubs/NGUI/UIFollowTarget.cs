// Stand-in for NGUI's UIFollowTarget: keeps its object over a target seen by another camera.
using UnityEngine;

public class UIFollowTarget : MonoBehaviour
{
	public Transform target;
	public Camera gameCamera;
	public Camera uiCamera;

	void Update()
	{
		UpdatePosition();
	}

	public void UpdatePosition()
	{
		if (target == null || gameCamera == null || uiCamera == null) return;
		// Both cameras fill the screen, so screen space is common to them.
		Vector3 pos = uiCamera.ScreenToWorldPoint(gameCamera.WorldToScreenPoint(target.position));
		transform.position = pos;
		pos = transform.localPosition;
		pos.z = 0f;
		transform.localPosition = pos;
	}
}
