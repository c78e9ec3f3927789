// Stand-in for Spine's AnimationState: holds the animation it is set to; plays nothing.
namespace Spine
{
	public class AnimationState
	{
		string animationName;
		bool loop;

		public void SetAnimation(string animationName, bool loop)
		{
			this.animationName = animationName;
			this.loop = loop;
		}
	}
}
