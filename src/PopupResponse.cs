/// <summary>
/// A popup's answer to its callback; Confirm on the result popup loads the map.
/// </summary>
public enum PopupResponse
{
	Confirm,
	Cancel,
	Close,
	FinishShow,
	FinishHide,
	Timesup,
}
