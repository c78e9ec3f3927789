/*
 * A tab button that shows or hides its panel. A panel with a UITabController is shown through it
 * and centered; any other panel is toggled directly and its SelectPanel refreshed on show. Clicks
 * go to the enclosing UITabHost, which hides the other tabs.
 */
using UnityEngine;

public class UITab : MonoBehaviour {
	[SerializeField]private GameObject panel;

	private bool shown;

	public GameObject Panel {
		get { return panel; }
	}

	void OnClick () {
		NGUITools.FindInParents<UITabHost>(gameObject).Click(this);
	}

	public void ShowTab (bool show) {
		shown = show;
		UITabController controller = panel.GetComponent<UITabController>();
		if (controller == null) {
			panel.SetActive(show);
			if (show) {
				// A panel without a controller must carry a SelectPanel.
				panel.GetComponent<SelectPanel>().Refresh();
			}
			return;
		}
		controller.ShowPanel(show);
		if (show) {
			controller.CenterPanelObject();
		}
	}

	// a tab its host has not shown yet is shown whole by the host's first Click
	public void RefreshTab (bool playAnimation) {
		if (shown) {
			UITabController controller = panel.GetComponent<UITabController>();
			if (controller == null) {
				panel.GetComponent<SelectPanel>().Refresh();
			} else {
				controller.ShowPanel(true, playAnimation);
			}
		}
	}
}
