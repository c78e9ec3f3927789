using UnityEngine;

/// <summary>
/// An effect that waits for its delay, flies from where it is to its target position, and is removed there.
/// </summary>
public class TailTargetEffect : MonoBehaviour
{
	[SerializeField] private float flyTime = 0.5f;
	
	private Vector3 targetPosition;
	private float delay;
	private Vector3 startPosition;
	private float flownTime = -1f;
	
	public Vector3 TargetPosition
	{
		get { return targetPosition; }
		set { targetPosition = value; }
	}
	
	public float Delay
	{
		get { return delay; }
		set { delay = value; }
	}
	
	void Update()
	{
		if (delay > 0)
		{
			delay -= Time.deltaTime;
			return;
		}
		
		if (flownTime < 0)
		{
			startPosition = transform.position;
			flownTime = 0;
		}
		
		flownTime += Time.deltaTime;
		transform.position = Vector3.Lerp(startPosition, targetPosition, flownTime / flyTime);
		
		if (flownTime >= flyTime)
			Destroy(gameObject);
	}
}
