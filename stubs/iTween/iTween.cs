// Stand-in for iTween: Hash, and a ValueTo that counts linearly, sending `onupdate` each frame and `oncomplete` at the end.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	// Held only: every tween here runs linearly.
	public enum EaseType
	{
		linear,
	}

	Hashtable args;
	float from;
	float to;
	float time;
	float delay;
	float elapsed;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	// Counts from "from" to "to" over "time" seconds after "delay" seconds.
	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.from = Number(args, "from", 0f);
		tween.to = Number(args, "to", 0f);
		tween.time = Number(args, "time", 1f);
		tween.delay = Number(args, "delay", 0f);
	}

	static float Number(Hashtable args, string key, float fallback)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	void Update()
	{
		if (delay > 0f)
		{
			delay -= Time.deltaTime;
			return;
		}
		elapsed += Time.deltaTime;
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		Send("onupdate", "onupdatetarget", Mathf.Lerp(from, to, t));
		if (t < 1f) return;
		Send("oncomplete", "oncompletetarget", args["oncompleteparams"]);
		Destroy(this);
	}

	// Sends the method named under `key` to the object under `targetKey`, else to this object.
	void Send(string key, string targetKey, object value)
	{
		string method = args[key] as string;
		if (string.IsNullOrEmpty(method)) return;
		GameObject receiver = args[targetKey] as GameObject;
		if (receiver == null) receiver = gameObject;
		receiver.SendMessage(method, value);
	}
}
