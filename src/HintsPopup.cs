/*
 * Tutorial hint overlay that places a tap or slide marker, an arrow and an image over game units,
 * UI widgets or fixed screen spots. SetupUI turns each piece on only when its attribute key is
 * present and positions it through UIFollowTargetFromString, which parses a comma-separated target
 * spec; pieces without a key are deactivated. Offset and direction keys are shared, so when both
 * arrow and image are present they get the same offset and rotation. On hide the popup reports
 * FinishHide and destroys its own GameObject, so each hint needs a new instance.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class HintsPopup : BasicPopup
{
	public const string ATTKEY_TAP_POINT 	= "tapPoint";
	public const string ATTKEY_SLIDE_POINT 	= "slidePoint";
	public const string ATTKEY_ARROW_POINT	= "arrowPoint";
	public const string ATTKEY_IMAGE_POINT	= "imagePoint";
	public const string ATTKEY_IMAGE		= "image";
	public const string ATTKEY_DIRECTION 	= "direction";
	public const string ATTKEY_OFFSET 		= "offset";
	public const string ATTKEY_DISABLE_TOUCH = "disableTouch";
	
	public Collider touchCollider;
	public GameObject tapPoint;
	public GameObject arrowPoint;
	public GameObject image;
	

	public HintsPopup() : base() {

	}
	
	public override void SetupUI(Hashtable pAttributeHash) {
		
		// disable touch on screen
		if (touchCollider) {
			// The collider is on only while the disableTouch key is present, whatever its value.
			if (pAttributeHash.ContainsKey(ATTKEY_DISABLE_TOUCH)) {
				touchCollider.enabled = true;
			} else {
				touchCollider.enabled = false;
			}
		}
		
		// tap point ..................................
		if (tapPoint) {
			// A tap point takes priority over a slide point; only one marker is shown.
			if (pAttributeHash.ContainsKey(ATTKEY_TAP_POINT)) {
				UIFollowTargetFromString(tapPoint, (string)pAttributeHash[ATTKEY_TAP_POINT], ',');
				TweenRotation tapAnim = tapPoint.GetComponentInChildren<TweenRotation>();
				// The tap marker animates by rotation from an unrotated pose; the slide marker
				// below animates by position and is turned 90 degrees about Z.
				tapAnim.cachedTransform.eulerAngles = new Vector3(0, 0, 0);
				tapAnim.cachedTransform.localPosition = new Vector3(-73, 75, 0);
				tapAnim.enabled = true;
			} else if (pAttributeHash.ContainsKey(ATTKEY_SLIDE_POINT)) {
				UIFollowTargetFromString(tapPoint, (string)pAttributeHash[ATTKEY_SLIDE_POINT], ',');
				TweenPosition slideAnim = tapPoint.GetComponentInChildren<TweenPosition>();
				slideAnim.cachedTransform.eulerAngles = new Vector3(0, 0, 90);
				slideAnim.cachedTransform.localPosition = new Vector3(-73, 75, 0);
				slideAnim.enabled = true;
			} else {
				tapPoint.SetActive(false);
			}
		}
		
		// arrow point .................................
		if (arrowPoint) {
			if (pAttributeHash.ContainsKey(ATTKEY_ARROW_POINT)) {
				UIFollowTargetFromString(arrowPoint, (string)pAttributeHash[ATTKEY_ARROW_POINT], ',');
				UISprite uiSprite = arrowPoint.GetComponentInChildren<UISprite>();
				// Reset first, so without an offset key the sprite sits exactly on the followed
				// point.
				uiSprite.cachedTransform.localPosition = Vector3.zero;
				
				if (pAttributeHash.ContainsKey(ATTKEY_OFFSET)) {
					uiSprite.cachedTransform.localPosition = StringToVector3((string)pAttributeHash[ATTKEY_OFFSET], ',');
				}
				
				if (pAttributeHash.ContainsKey(ATTKEY_DIRECTION)) {
					// Direction is a single Z angle in degrees, set as world Euler angles.
					float direction = float.Parse((string)pAttributeHash[ATTKEY_DIRECTION], CultureInfo.InvariantCulture);
					uiSprite.cachedTransform.eulerAngles = new Vector3(0, 0, direction);
				}
			} else {
				arrowPoint.SetActive(false);
			}
		}
		
		// image point .................  ..............
		if (image) {
			if (pAttributeHash.ContainsKey(ATTKEY_IMAGE_POINT)) {
				UIFollowTargetFromString(image, (string)pAttributeHash[ATTKEY_IMAGE_POINT], ',');
				UISprite uiSprite = image.GetComponentInChildren<UISprite>();
				if (pAttributeHash.ContainsKey(ATTKEY_IMAGE)) {
					uiSprite.spriteName = (string)pAttributeHash[ATTKEY_IMAGE];
					// Pixel-perfect sizing happens only when a new sprite name is given.
					uiSprite.MakePixelPerfect();
				}
				uiSprite.cachedTransform.localPosition = Vector3.zero;
				
				if (pAttributeHash.ContainsKey(ATTKEY_OFFSET)) {
					uiSprite.cachedTransform.localPosition = StringToVector3((string)pAttributeHash[ATTKEY_OFFSET], ',');
				}
				
				if (pAttributeHash.ContainsKey(ATTKEY_DIRECTION)) {
					float direction = float.Parse((string)pAttributeHash[ATTKEY_DIRECTION], CultureInfo.InvariantCulture);
					uiSprite.cachedTransform.eulerAngles = new Vector3(0, 0, direction);
				}
			} else {
				image.SetActive(false);
			}
		}
	}
	
	public void CleanHints() {
		// The image piece is left as it is; only the collider, tap marker and arrow are cleared.
		touchCollider.enabled = false;
		tapPoint.SetActive(false);
		arrowPoint.SetActive(false);
	}
	
	public override void FinishHide()
	{
		isShowing = false;

		if (responseHandler != null) {
			responseHandler(PopupResponse.FinishHide);
		}
		
		// Destroying the GameObject ends this instance; the handler is notified first while it
		// still exists.
		Destroy(gameObject);
	}
	
	public override void OnClickClose(GameObject go)
	{
		if (isReady && isShowing) {
			if (responseHandler != null) {
				responseHandler(PopupResponse.Close);
			}
			
			Manager.PopupManager.HidePopup(showTicket);
		}
	}
	
	// private function
	
	private void UIFollowTargetFromString(GameObject uiObject, string src, char sepChar)
	{
		// Spec forms: "UNIT,name" follows a game unit through the main camera; "UI,a,b" follows an
		// object found by UICollector; three other tokens are integer local coordinates; four
		// tokens are "L" or "R" with "dx,y,z" from a screen edge, or "HERO,dx,y,z" as a world
		// offset from the hero.
		string[] Token = src.Split(sepChar);
		
		UIFollowTarget followObj = uiObject.GetComponent<UIFollowTarget>();
		if (! followObj)
		{
			followObj = uiObject.AddComponent<UIFollowTarget>();
		}
		// The follow component is created if missing and given the popup camera, but only the UNIT
		// and UI forms reach the code that enables it.
		followObj.uiCamera = Manager.PopupManager.PopupCamera;
		
		Transform t = null;
		if (Token.Length == 2)
		{
			// for UNIT ....
			if (Token[0] == "UNIT")
			{
				t = Manager.DramaDirector.GetUnitGameObjectByNameString(Token[1]).transform;
				followObj.gameCamera = Camera.mainCamera;
			}
		}
		else if (Token.Length == 3) {
			if (Token[0] == "UI") {
				followObj.gameCamera = Manager.PopupManager.UICollector.mainUICamera;
				t = Manager.PopupManager.UICollector.GetUIObjectByNameString(Token[1], Token[2]).transform;
			} else {
				// for 3D point ...
				uiObject.transform.localPosition = new Vector3(int.Parse(Token[0]), int.Parse(Token[1]), int.Parse(Token[2]));
				// Plain coordinates must be integers because int.Parse is used; following is not
				// enabled on this path.
				return ;
			}
		}
		else if (Token.Length == 4) {
			// calculate R and L position ...
			float width = Screen.width * 720 / Screen.height;
			// width is the screen width scaled to a 720-unit-high layout, computed in integer
			// arithmetic before becoming a float; on 1280x720 it is 1280, so "L,50,0,0" gives x =
			// -640 + 50 = -590 and "R,-50,0,0" gives 590.
			if (Token[0] == "L") {
				uiObject.transform.localPosition = new Vector3(-width/2 + int.Parse(Token[1]), int.Parse(Token[2]), int.Parse(Token[3]));
			} else if (Token[0] == "R") {
				uiObject.transform.localPosition = new Vector3(width/2 + int.Parse(Token[1]), int.Parse(Token[2]), int.Parse(Token[3]));
			} else if (Token[0] == "HERO") {
				Vector3 offset = new Vector3(int.Parse(Token[1]), int.Parse(Token[2]), int.Parse(Token[3]));
				// The HERO offset is added in world space before projection, so it is in world
				// units, not pixels.
				uiObject.transform.localPosition = GetUIObjPosByInGameTargetPos(Manager.DramaDirector.GetUnitGameObjectByNameString("HERO").transform.position + offset, Camera.mainCamera);
			}
			
			uiObject.SetActive(true);
			return ;
		}
		
		// For the UNIT and UI forms t was set above; UpdatePosition snaps the object onto it at
		// once.
		followObj.target = t;
		followObj.enabled = true;
		followObj.UpdatePosition();
		uiObject.SetActive(true);
	}
	
	/// <summary>
	/// Maps a world point seen by targetCam into this popup's local space by going through viewport
	/// coordinates, which both cameras share.
	/// </summary>
	public Vector3 GetUIObjPosByInGameTargetPos(Vector3 targetPos, Camera targetCam)
	{
		// get the target object's position in relation to the target camera
		Vector3 objPos = targetCam.WorldToViewportPoint(targetPos);
		// convert the viewport position to a world position of the popup camera
		objPos = Manager.PopupManager.PopupCamera.ViewportToWorldPoint(objPos);
		// get the UI object's position in relation to the Popup parent
		objPos = transform.InverseTransformPoint(objPos);
		// snap to whole units and set UI object's Z position to 0
		objPos.x = Mathf.FloorToInt(objPos.x);
		// FloorToInt rounds down, so -3.2 becomes -4, not -3.
		objPos.y = Mathf.FloorToInt(objPos.y);
		objPos.z = 0;
		
		return objPos;
	}
	
	/// <summary>
	/// Same parsing as the DialogPopup helper: "x,y" gives z = 0, "x,y,z" sets all three, other
	/// counts give Vector3.zero.
	/// </summary>
	private Vector3 StringToVector3(string src, char sepChar)
	{
		string[] Token = src.Split(sepChar);
		Vector3 vec = Vector3.zero;
		if (Token.Length == 2)
		{
			vec.x = float.Parse(Token[0], CultureInfo.InvariantCulture);
			vec.y = float.Parse(Token[1], CultureInfo.InvariantCulture);
			vec.z = 0;
		}
		if (Token.Length == 3)
		{
			vec.x = float.Parse(Token[0], CultureInfo.InvariantCulture);
			vec.y = float.Parse(Token[1], CultureInfo.InvariantCulture);
			vec.z = float.Parse(Token[2], CultureInfo.InvariantCulture);
		}
		return vec;
	}
}
