using UnityEngine;

public class UITab : MonoBehaviour {
	[SerializeField]private GameObject panel;

	public GameObject Panel {
		get { return panel; }
	}

	void OnClick () {
		NGUITools.FindInParents<UITabHost>(gameObject).Click(this);
	}

	public void ShowTab (bool show) {
		UITabController controller = panel.GetComponent<UITabController>();
		if (controller == null) {
			panel.SetActive(show);
			if (show) {
				panel.GetComponent<SelectPanel>().Refresh();
			}
			return;
		}
		controller.ShowPanel(show);
		if (show) {
			controller.CenterPanelObject();
		}
	}

	public void RefreshTab (bool playAnimation) {
		panel.GetComponent<UITabController>().ShowPanel(true, playAnimation);
	}
}
