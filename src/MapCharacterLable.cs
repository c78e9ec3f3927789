using UnityEngine;

/// <summary>
/// A character's label on the stage map (the hero at the current stage, a boss at its stage):
/// stands at its target point, kept inside the stage's width when keepInStage is set, and
/// follows the point every frame while autoUpdate is set. LableType picks the label's frame (0 hero, 1 boss).
/// </summary>
public class MapCharacterLable : MonoBehaviour
{
	public bool keepInStage = false;
	public GameObject targetPoint;
	public UISprite characterSprite;
	public bool autoUpdate = true;
	
	[SerializeField]
	private UISprite lableFrame;
	[SerializeField]
	private string[] lableFrameSprites = { "map_label_hero", "map_label_boss" };
	[SerializeField]
	private float stageWidth = 720f;
	[SerializeField]
	private float lableHalfWidth = 60f;
	
	private int lableType = 0;
	
	public int LableType
	{
		get { return lableType; }
		set
		{
			lableType = value;
			lableFrame.spriteName = lableFrameSprites[lableType];
		}
	}
	
	void Update()
	{
		if (autoUpdate)
		{
			UpdateCharacterLable();
		}
	}
	
	public void UpdateCharacterLable()
	{
		transform.position = targetPoint.transform.position;
		
		if (keepInStage)
		{
			Vector3 pos = transform.localPosition;
			pos.x = Mathf.Clamp(pos.x, lableHalfWidth, stageWidth - lableHalfWidth);
			transform.localPosition = pos;
		}
	}
}
