/*
 * Base for tab panels: showing activates the object and, unless told otherwise, restarts its show
 * tween from the beginning; subclasses center their content.
 */
using UnityEngine;

public abstract class UITabController : MonoBehaviour {
	[SerializeField]private UITweener showAnimation;

	public virtual void ShowPanel (bool show) {
		ShowPanel(show, true);
	}

	public virtual void ShowPanel (bool show, bool playAnimation) {
		gameObject.SetActive(show);
		if (show && playAnimation && showAnimation != null) {
			showAnimation.Reset();
			showAnimation.Play(true);
		}
	}

	public abstract void CenterPanelObject ();
}
