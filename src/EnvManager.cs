using UnityEngine;

/// <summary>
/// The stage: floors of equal height stacked from y = 0, centred on x = 0.
/// </summary>
public class EnvManager : MonoBehaviour
{
	public delegate void StageSetupFinishedHandler();
	
	// Sent once the stage is set up.
	public event StageSetupFinishedHandler OnStageSetupFinished;
	
	#region Fields
	[SerializeField] private int numberOfFloor = 3;
	[SerializeField] private float floorHeight = 400f;
	[SerializeField] private float stageWidth = 720f;
	
	private Vector3 stageSize;
	private Rect bgBound;
	#endregion
	
	#region Properties
	public int NumberOfFloor
	{
		get { return numberOfFloor; }
	}
	
	// The background's area in stage coordinates.
	public Rect BgBound
	{
		get { return bgBound; }
	}
	#endregion
	
	void Awake()
	{
		stageSize = new Vector3(stageWidth, numberOfFloor * floorHeight, 0);
		bgBound = new Rect(-stageWidth / 2, 0, stageWidth, stageSize.y);
	}
	
	void Start()
	{
		if (OnStageSetupFinished != null)
			OnStageSetupFinished();
	}
	
	public Vector3 GetStageSize()
	{
		return stageSize;
	}
	
	// 0 is the bottom floor.
	public int GetFloorNumberFromPositionY(float y)
	{
		return Mathf.Clamp(Mathf.FloorToInt(y / floorHeight), 0, numberOfFloor - 1);
	}
	
	public Vector3 GetPositionOnTargetFloor(Vector3 position, int floor)
	{
		return new Vector3(position.x, floor * floorHeight, position.z);
	}
}
