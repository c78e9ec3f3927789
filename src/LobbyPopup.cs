/*
 * Runs a countdown once the popup has finished showing. Each tween step updates a label with the
 * seconds remaining. When the countdown completes, the popup hides itself, and after the hide
 * finishes it reports Timesup to responseHandler.
 */
using UnityEngine;

public class LobbyPopup : BasicPopup {
	private Definition	def;
	private Configuration	config;
	
	[SerializeField]
	protected UILabel	countDownMessage;
	
	private const float	COUNT_DOWN_LIMIT = 60f;
	private float		countDownLimit = COUNT_DOWN_LIMIT;
	private bool		isCompleteCountDown = false;
	
	public delegate void TimesUpHandler();
	public TimesUpHandler	timesupHandler;
	
	
	
	public override void FinishShow() {
		base.FinishShow();
		
		if (countDownLimit > 0) {
			// iTween finds the onupdate and oncomplete handlers by method name on this gameObject,
			// so renaming UpdateCountDown or CompleteCountDown stops them being called.
			iTween.ValueTo(
				gameObject,
				iTween.Hash(
    				"from", 0, 
    				"to", countDownLimit, 
    				"time", countDownLimit, 
    				"easetype", iTween.EaseType.linear, 
    				"onupdate", "UpdateCountDown", 
    				"oncomplete", "CompleteCountDown"
				)
			);
		}
	}
	
	public override void FinishHide() {
		base.FinishHide();
		
		// The flag keeps other hides, such as a button response, from being reported as Timesup.
		if (isCompleteCountDown == true && responseHandler != null) {
			responseHandler(PopupResponse.Timesup);
		}
	}
	
	void UpdateCountDown(float value) {
		// For example, a value of 12.4 gives 60 - 12.4 = 47.6, which the "0" format shows as "48".
		countDownMessage.text = Mathf.Max(0, (COUNT_DOWN_LIMIT - value)).ToString("0");
	}
	
	public void CompleteCountDown() {
		Manager.PopupManager.HidePopup(showTicket);
		isCompleteCountDown = true;
	}
}
