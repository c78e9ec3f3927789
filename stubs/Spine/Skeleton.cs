// Stand-in for Spine's Skeleton: holds its skin and tint.
namespace Spine
{
	public class Skeleton
	{
		public float R = 1f;
		public float G = 1f;
		public float B = 1f;

		string skinName;

		public void SetSkin(string skinName)
		{
			this.skinName = skinName;
		}
	}
}
