using UnityEngine;

/// <summary>
/// Plays clips on the Manager object; the sound effects go through its SoundControl.
/// </summary>
public class AudioManager : MonoBehaviour
{
	private SoundControl soundControl;
	
	public SoundControl SoundControl
	{
		get
		{
			if (soundControl == null)
			{
				soundControl = gameObject.GetComponent<SoundControl>();
				if (soundControl == null)
				{
					soundControl = gameObject.AddComponent<SoundControl>();
				}
			}
			return soundControl;
		}
	}
	
	/// <summary>
	/// Plays the clip on a free audio source and returns that source.
	/// </summary>
	public AudioSource Play(AudioClip clip)
	{
		AudioSource source = null;
		foreach (AudioSource each in gameObject.GetComponents<AudioSource>())
		{
			if (!each.isPlaying)
			{
				source = each;
				break;
			}
		}
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
		}
		source.clip = clip;
		source.Play();
		return source;
	}
}
