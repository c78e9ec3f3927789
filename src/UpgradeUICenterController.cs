/*
 * Recenter picks a button and works out the panel's target local position; Update then eases the
 * panel toward it each frame through MoveRelative and calls onFinished in the frame it arrives.
 * updateInfo fills the info labels from the picked button, and the two click methods forward to
 * it. All three read the button through CenteredButton, which yields it only while it is active in
 * the hierarchy.
 */
using UnityEngine;

// Springs the draggable panel until the chosen button stands on this object's position, and shows that button's info.
public class UpgradeUICenterController : MonoBehaviour {
	public delegate void OnFinished();

	public OnFinished onFinished;

	[SerializeField]private UIDraggablePanel draggablePanel;
	[SerializeField]private float springStrength = 8.0f;

	[SerializeField]private UISysFontLabel titleLabel;
	[SerializeField]private UISysFontLabel levelLabel;
	[SerializeField]private UISysFontLabel priceLabel;
	[SerializeField]private UISysFontLabel buttonLabel;
	[SerializeField]private UISysFontLabel unlockLabel;
	[SerializeField]private UISysFontLabel healthLabel;
	[SerializeField]private UISysFontLabel attackLabel;
	[SerializeField]private UISprite attackIcon;

	private UpgradeButton centeredButton;
	private Vector3 targetPosition;
	private bool isMoving;

	public void Recenter (Transform t) {
		centeredButton = t.GetComponent<UpgradeButton>();
		// Both points are taken into the panel's local space so the offset is in the same units as
		// its localPosition; z is then dropped so the panel only slides in its plane.
		Vector3 offset = draggablePanel.transform.InverseTransformPoint(t.position) - draggablePanel.transform.InverseTransformPoint(transform.position);
		offset.z = 0.0f;
		// Moving the panel back by the offset brings the button onto this object's position.
		targetPosition = draggablePanel.transform.localPosition - offset;
		isMoving = true;
		updateInfo();
	}

	void Update () {
		if (!isMoving) {
			return;
		}
		Vector3 current = draggablePanel.transform.localPosition;
		// Each frame covers a fixed share of the remaining distance: with springStrength 8 and a
		// 0.02 s frame, 0.16 of the gap is closed, so the motion slows as it nears the target;
		// Lerp clamps a share of 1 or more, which jumps straight there.
		Vector3 next = Vector3.Lerp(current, targetPosition, springStrength * Time.deltaTime);
		// Without this snap the ease would never quite reach the target and isMoving would stay
		// true.
		if (Vector3.Distance(next, targetPosition) < 0.001f) {
			next = targetPosition;
			isMoving = false;
		}
		draggablePanel.MoveRelative(next - current);
		// Fires once per Recenter, since isMoving is already false on later frames and Update
		// returns early.
		if (!isMoving && onFinished != null) {
			onFinished();
		}
	}

	// the centred button, while its tab shows it
	private UpgradeButton CenteredButton {
		get {
			if (centeredButton == null || !centeredButton.gameObject.activeInHierarchy) {
				return null;
			}
			return centeredButton;
		}
	}

	public void updateInfo () {
		UpgradeButton button = CenteredButton;
		if (button == null) {
			return;
		}
		titleLabel.Text = button.UpgradeTitle;
		levelLabel.Text = button.LevelLabel;
		priceLabel.Text = button.BuyAmountLabel;
		buttonLabel.Text = button.ButtonLabel;
		unlockLabel.Text = button.UnlockText;
		unlockLabel.enabled = button.Locked;

		// Only allies buttons show health and attack; for any other button these labels and the
		// icon are hidden and keep their old text.
		UpgradeAlliesButton alliesButton = button as UpgradeAlliesButton;
		healthLabel.enabled = alliesButton != null && alliesButton.HealthEnable;
		attackLabel.enabled = alliesButton != null && alliesButton.AtkEnable;
		attackIcon.enabled = attackLabel.enabled;
		if (alliesButton != null) {
			healthLabel.Text = alliesButton.HealthText;
			attackLabel.Text = alliesButton.AtkText;
			attackIcon.spriteName = alliesButton.AtkIconName;
		}
	}

	public void getItemInfo () {
		CenteredButton.OnClickIcon();
	}

	public void getUpgradeData () {
		CenteredButton.OnClick();
	}
}
