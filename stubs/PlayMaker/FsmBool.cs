// Stand-in for PlayMaker's FsmBool: holds a bool.
namespace HutongGames.PlayMaker
{
	public class FsmBool
	{
		public bool Value { get; set; }

		public static implicit operator FsmBool(bool value)
		{
			return new FsmBool { Value = value };
		}
	}
}
