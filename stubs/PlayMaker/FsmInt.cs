// Stand-in for PlayMaker's FsmInt: holds an int.
namespace HutongGames.PlayMaker
{
	public class FsmInt
	{
		public int Value { get; set; }

		public static implicit operator FsmInt(int value)
		{
			return new FsmInt { Value = value };
		}
	}
}
