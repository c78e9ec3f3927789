using UnityEngine;
using System.Collections;

public class UITabHost : MonoBehaviour {
	[SerializeField]private UITab[] tabs;
	[SerializeField]private UITab startTab;

	private UITab currentTab;

	public UITab CurrentTab {
		get { return currentTab; }
	}

	void Awake () {
		currentTab = startTab;
	}

	// the tabs set up their panels in their own Start: open the first tab after them
	IEnumerator Start () {
		yield return null;
		Click(startTab);
	}

	public void Click (UITab tab) {
		for (int i = 0; i < tabs.Length; i++) {
			if (tabs[i] != tab) {
				tabs[i].ShowTab(false);
			}
		}
		currentTab = tab;
		tab.ShowTab(true);
	}

	public void RefreshCurrentTab () {
		currentTab.RefreshTab(false);
	}
}
