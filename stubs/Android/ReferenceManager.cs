// Stand-in for the Android plug-in's ReferenceManager: hands out a stand-in current activity.
using UnityEngine;

public class ReferenceManager
{
	public static readonly ReferenceManager INSTANCE = new ReferenceManager();

	readonly AndroidJavaObject currentActivity = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");

	public AndroidJavaObject CurrentActivity
	{
		get { return currentActivity; }
	}
}
