// Stand-in for PlayMaker's FsmEvent: a named event.
namespace HutongGames.PlayMaker
{
	public class FsmEvent
	{
		public FsmEvent(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
