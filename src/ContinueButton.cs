/*
 * A click handler that passes the continue action to Manager.SceneManager.OnClickContinue.
 */
using UnityEngine;

public class ContinueButton : MonoBehaviour {
	public virtual void OnClick () {
		Manager.SceneManager.OnClickContinue();
	}
}
