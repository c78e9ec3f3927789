// Stand-in for UnityEngine's assets, built-in components, SerializeField and GUI: TextAsset, AudioClip, Camera, AudioSource, Collider, Renderer; they hold values and draw or play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; private set; }
	}

	public class AudioClip : Object
	{
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineLoop.objects.ToArray())
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.live && go.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		/// <summary>
		/// Only shifts by the camera's position, with no projection, unlike Unity, whose screen
		/// points are in pixels.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position) { return position - transform.position; }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position + transform.position; }
		public Vector3 WorldToViewportPoint(Vector3 position) { Vector3 p = WorldToScreenPoint(position); return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Vector3 ViewportToWorldPoint(Vector3 position) { return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z)); }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;

		public bool isPlaying { get; private set; }

		/// <summary>
		/// Plays nothing; isPlaying stays true until Stop, since no clip ever ends here.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	// Unity's immediate-mode GUI: holds its colour, draws nothing, no button is ever pressed.
	public static class GUI
	{
		public static Color color = Color.white;

		public static bool Button(Rect position, string text) { return false; }
		public static void Label(Rect position, string text) { }
	}
}
