// Stand-in for PlayMaker's FsmOwnerDefault: the owner, or the GameObject set in it.
namespace HutongGames.PlayMaker
{
	public class FsmOwnerDefault
	{
		public FsmOwnerDefault()
		{
			GameObject = new FsmGameObject();
		}

		public FsmGameObject GameObject { get; set; }
	}
}
