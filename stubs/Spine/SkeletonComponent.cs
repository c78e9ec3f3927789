// Stand-in for Spine's SkeletonComponent: holds its skin name and a skeleton of its own.
using UnityEngine;
using Spine;

public class SkeletonComponent : MonoBehaviour
{
	public string initialSkinName;

	[System.NonSerialized] public Skeleton skeleton = new Skeleton();

	// Builds a fresh skeleton wearing the initial skin.
	public virtual void Initialize()
	{
		skeleton = new Skeleton();
		if (!string.IsNullOrEmpty(initialSkinName)) skeleton.SetSkin(initialSkinName);
	}
}
