/// <summary>
/// Fifteen popup kinds as plain enum values, from Message to Reward.
/// </summary>
public enum PopupType
{
	Message,
	Info,
	Dialog,
	Hints,
	Result,
	Shop,
	Transfer,
	Upgrade,
	Dungeon,
	Pause,
	Revive,
	DailyReward,
	ControlSetting,
	Lobby,
	Reward,
}
