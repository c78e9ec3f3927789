/*
 * Each frame, the target's local y follows the relative transform's y, scaled from one scroll
 * range to the other for negative y.
 */
using UnityEngine;

public class RelativelyMoving : MonoBehaviour
{
	public Transform relativeTransform;
	public Transform targetTransform;
	public float relativeHeight;
	public float targetHeight;
	private float maxRelativeMoveDis;
	private float maxTargetMoveDis;
	private float screenHeight;

	void Start ()
	{
		// Screen height at a 720-unit width, in integer math: 1280 tall by 720 wide gives 1280.
		screenHeight = (Screen.height*720)/Screen.width;
		maxRelativeMoveDis = relativeHeight - screenHeight;
		maxTargetMoveDis = targetHeight - screenHeight;
	}

	void Update()
	{
		Vector3 pos = targetTransform.localPosition;
		if (relativeTransform.localPosition.y < 0)
		{
			// For example, y of -200 with a range of 400 gives 0.5, so the target moves half its
			// range downward.
			float ratio = Mathf.Min(1.0f, Mathf.Abs(relativeTransform.localPosition.y) / maxRelativeMoveDis);
			pos.y = maxTargetMoveDis * ratio * -1.0f;
		}
		else
		{
			pos.y = relativeTransform.localPosition.y;
		}
		targetTransform.localPosition = pos;
	}

}
