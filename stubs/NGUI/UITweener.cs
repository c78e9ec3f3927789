// Stand-in for NGUI's UITweener: runs a tween linearly from its start to its end over `duration` after `delay`, then reports and stops.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseInOut,
	}

	public enum Style
	{
		Once,
	}

	// Held only: every tween here runs linearly.
	public Method method = Method.Linear;
	public Style style = Style.Once;
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

	public float delay;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	bool timerStarted;
	float delayLeft;
	float factor;
	float direction = 1f;

	public Transform cachedTransform { get { return transform; } }

	void Update()
	{
		if (!timerStarted)
		{
			timerStarted = true;
			delayLeft = delay;
		}
		if (delayLeft > 0f)
		{
			delayLeft -= Time.deltaTime;
			return;
		}

		factor += duration > 0f ? direction * Time.deltaTime / duration : direction;
		bool finished = direction > 0f ? factor >= 1f : factor <= 0f;
		factor = Mathf.Clamp01(factor);
		OnUpdate(factor);
		if (!finished) return;

		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
		{
			eventReceiver.SendMessage(callWhenFinished, this);
		}
	}

	void OnDisable()
	{
		timerStarted = false;
	}

	// Plays forward or backward from where the tween is now, after its delay.
	public void Play(bool forward)
	{
		direction = forward ? 1f : -1f;
		timerStarted = false;
		enabled = true;
	}

	// Puts the tween back at its start and restarts its timer.
	public void Reset()
	{
		timerStarted = false;
		factor = direction > 0f ? 0f : 1f;
		OnUpdate(factor);
	}

	protected abstract void OnUpdate(float factor);
}
