using UnityEngine;

/// <summary>
/// Rain of drops over the result popup: hidden until StartRaining is set, then each drop falls
/// at its speed and comes back in at the top once it has left the bottom.
/// </summary>
public class Raining : MonoBehaviour
{
	[SerializeField]
	private Transform[] drops;
	[SerializeField]
	private float speed = 600f;
	[SerializeField]
	private float top = 400f;
	[SerializeField]
	private float bottom = -400f;
	
	private bool startRaining = false;
	
	public bool StartRaining
	{
		get { return startRaining; }
		set
		{
			startRaining = value;
			foreach (Transform drop in drops)
			{
				drop.gameObject.SetActive(startRaining);
			}
		}
	}
	
	void Update()
	{
		if (!startRaining)
		{
			return;
		}
		
		foreach (Transform drop in drops)
		{
			Vector3 pos = drop.localPosition;
			pos.y -= speed * Time.deltaTime;
			if (pos.y < bottom)
			{
				pos.y += top - bottom;
			}
			drop.localPosition = pos;
		}
	}
}
