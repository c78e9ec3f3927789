// Stand-in for Spine's SkeletonAnimation: a SkeletonComponent holding the animation it should play; plays nothing.
using Spine;

public class SkeletonAnimation : SkeletonComponent
{
	public string animationName = "";
	public bool useAnimationName;
	public bool loop;

	[System.NonSerialized] public AnimationState state = new AnimationState();

	public override void Initialize()
	{
		base.Initialize();
		state = new AnimationState();
	}
}
