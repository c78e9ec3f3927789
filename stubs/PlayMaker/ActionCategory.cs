// Stand-in for PlayMaker's ActionCategory: the action categories the game's actions use.
namespace HutongGames.PlayMaker
{
	public enum ActionCategory
	{
		StateMachine,
		Material,
	}
}
