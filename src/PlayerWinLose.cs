/// <summary>
/// Three outcome values: Win, Lose and Done.
/// </summary>
public enum PlayerWinLose
{
	Win,
	Lose,
	Done,
}
