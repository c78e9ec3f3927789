/*
 * A click handler that passes the back action to Manager.SceneManager.OnClickBack.
 */
using UnityEngine;

public class BackButton : MonoBehaviour {
	public virtual void OnClick () {
		Manager.SceneManager.OnClickBack();
	}
}
