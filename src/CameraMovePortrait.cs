/*
 * Makes the camera follow a target vertically, clamped to limits derived from the stage height and
 * the screen aspect. Awake hooks SetupCamera to the stage-setup event. SetupCamera picks the
 * target, computes the limits and parks the camera at the lower limit. Update recomputes the
 * limits when the resolution changes, and FixedUpdate eases toward the clamped target height.
 */
using UnityEngine;

public class CameraMovePortrait : MonoBehaviour
{
	[SerializeField] GameObject targetObject;
	[SerializeField] UnitManager unitManager;
	[SerializeField] EnvManager	envManager;
	
	[SerializeField] float	  	screenWidth = 720f;
	[SerializeField] float     CAM_SPEED = 4f;
	
	[SerializeField] float    yMin;
	[SerializeField] float    yMax;
	
	int previousHeight;
	int previousWidth;
	
	public void Awake()
	{
		var core = GameObject.Find("GameCore");
		
		unitManager	= core.GetComponent<UnitManager>();
		envManager	= core.GetComponent<EnvManager>();

		envManager.OnStageSetupFinished += SetupCamera;
	}
	
	void SetupCamera()
	{
		Vector3 stageSize = envManager.GetStageSize();
		
		// set up the target
		if (unitManager.SummonedHero != null)
			targetObject = unitManager.SummonedHero.transform.parent.gameObject;

		// Visible height in world units when the width is fixed at screenWidth; for example, a
		// 1080x1920 screen gives 1920*720/1080 = 1280.
		float orthCamHeight = Screen.height * screenWidth / Screen.width;

		if (Manager.UserProfileManager.LayoutSetting == UILayout.Tablet01)
		{
			// The offsets are given for a 1280-high view and scaled to the actual height; at 1280
			// the lower limit is 640-300 = 340.
			yMin = orthCamHeight / 2 - 300 * orthCamHeight / 1280;
			yMax = stageSize.y - orthCamHeight/2;
		}
		else
		{
			yMin = orthCamHeight / 2 - 158 * orthCamHeight / 1280;
			yMax = stageSize.y - orthCamHeight / 2 + 110;
		}
			
		transform.localPosition = new Vector3(0, yMin, 0);
		var newPos	= transform.position;
		newPos.y		= yMin;
		transform.position	= newPos;
		
	}
	
	void Update()
	{
		// The previous sizes start at 0, so the first frame recomputes as well; this path never
		// moves the camera itself.
		if(Screen.height!=previousHeight || Screen.width!=previousWidth)
		{
			previousHeight	= Screen.height;
			previousWidth	= Screen.width;

			float orthCamHeight = Screen.height * screenWidth / Screen.width;
			Vector3 viewportMaxPoint	= envManager.GetStageSize();
			

			float scalingFactor			= orthCamHeight/1280f;
			if (Manager.UserProfileManager.LayoutSetting == UILayout.Tablet01)
			{
				yMin = orthCamHeight/2 -(300f*scalingFactor);
				yMax = viewportMaxPoint.y - orthCamHeight/2 +(0f*scalingFactor);
			}
			else
			{
				yMin = orthCamHeight / 2 - (158f * scalingFactor);
				yMax = viewportMaxPoint.y - orthCamHeight / 2 + (110f *scalingFactor);
			}
		}		
	}

	public void ChangeTarget(GameObject newTarget)
	{
			targetObject	= newTarget;
	}
	
	
	
	public void FixedUpdate()
	{
		if(targetObject != null)
		{
			Vector3 newPosition = transform.position;
			float tempYPos = Mathf.Clamp(targetObject.transform.position.y, yMin, yMax);
			// Lerp by a frame-time fraction covers a share of the remaining gap each step, so the
			// camera slows as it nears the target.
			newPosition.y = Mathf.Lerp(transform.position.y, tempYPos, Time.smoothDeltaTime * CAM_SPEED);
			
			transform.position = newPosition;
		}
		else
		{
			// Keeps checking until a hero is summoned, then follows the hero's parent object.
			if (unitManager.SummonedHero != null) 
				targetObject	= unitManager.SummonedHero.transform.parent.gameObject;
		}
	}
	
}
