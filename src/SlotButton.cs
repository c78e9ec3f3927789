using UnityEngine;

public class SlotButton : MonoBehaviour {
	[SerializeField]private UISprite icon;

	private Definition def;

	// the definition in this slot, shown by its icon; null empties the slot
	public Definition Def {
		get { return def; }
		set {
			def = value;
			if (def == null) {
				icon.enabled = false;
			} else {
				icon.spriteName = def.GetAttributeValue("icon");
				icon.enabled = true;
			}
		}
	}

	void OnClick () {
		NGUITools.FindInParents<SlotGroupControl>(gameObject).SlotButtonPress(this);
	}
}
