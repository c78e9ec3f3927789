// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the component side of the engine, with coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
			internal set { owner = value; }
		}

		public Transform transform { get { return owner.transform; } }

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public Collider collider { get { return owner.collider; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool live;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				isEnabled = value;
				if (owner != null) EngineLoop.Sync(owner);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool started;
		[NonSerialized] internal List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(routine);
			c.Advance(0f);
			if (!c.finished) coroutines.Add(c);
			return c;
		}

		/// <summary>
		/// Only stopping all is offered here; Unity's MonoBehaviour can also stop a single
		/// coroutine with StopCoroutine.
		/// </summary>
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines) c.finished = true;
			coroutines.Clear();
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		float wait;
		Coroutine waitFor;
		internal bool finished;
		// The frame of its last step, and whether it waits for that frame's end.
		internal int frame;
		internal bool endOfFrame;

		internal Coroutine(IEnumerator routine)
		{
			if (routine == null) finished = true;
			else stack.Push(routine);
		}

		// Runs the routine until its next yield, once a wait has run out.
		internal void Advance(float dt)
		{
			frame = EngineLoop.FrameCount;
			endOfFrame = false;
			if (waitFor != null)
			{
				if (!waitFor.finished) return;
				waitFor = null;
			}
			if (wait > 0f)
			{
				wait -= dt;
				if (wait > 0f) return;
			}
			while (stack.Count > 0 && !finished)
			{
				IEnumerator top = stack.Peek();
				if (!top.MoveNext())
				{
					stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is WaitForSeconds)
				{
					wait = ((WaitForSeconds)current).seconds;
					return;
				}
				endOfFrame = current is WaitForEndOfFrame;
				if (current is Coroutine)
				{
					waitFor = (Coroutine)current;
					if (waitFor.finished) { waitFor = null; continue; }
					return;
				}
				if (current is IEnumerator)
				{
					stack.Push((IEnumerator)current);
					continue;
				}
				return;
			}
			finished = true;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
