using UnityEngine;

/// <summary>
/// The game's sound effects, loaded from Resources and played through the AudioManager.
/// </summary>
public class SoundControl : MonoBehaviour
{
	public enum CommonSFX
	{
		Button01,
		Button02,
		Warning,
	}
	
	public const string COMMON_SFX_PATH	= "Sounds/Common/";
	public const string SFX_PATH		= "Sounds/SFX/";
	
	public AudioSource PlayCommonSFX(CommonSFX sfx)
	{
		return Manager.Audio.Play((AudioClip)Resources.Load(COMMON_SFX_PATH + sfx, typeof(AudioClip)));
	}
	
	public AudioSource PlaySFX(int index)
	{
		return Manager.Audio.Play((AudioClip)Resources.Load(SFX_PATH + index, typeof(AudioClip)));
	}
}
