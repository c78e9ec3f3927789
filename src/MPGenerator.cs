using UnityEngine;

/// <summary>
/// The player's MP: it starts at startMP with each battle and grows by mpPerSecond up to maxMP.
/// </summary>
public class MPGenerator : MonoBehaviour
{
	[SerializeField] private float startMP;
	[SerializeField] private float maxMP = 100f;
	[SerializeField] private float mpPerSecond = 5f;
	
	private static float playerMP;
	
	public static float PlayerMP
	{
		get { return playerMP; }
		set { playerMP = value; }
	}
	
	void Awake()
	{
		playerMP = startMP;
	}
	
	void FixedUpdate()
	{
		playerMP = Mathf.Min(maxMP, playerMP + mpPerSecond * Time.deltaTime);
	}
}
