// Stand-in for UnityEngine.GameObject: components, activity, lookups and messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool selfActive = true;
		internal bool keepOnLoad;
		Transform ownTransform;

		public int layer;
		/// <summary>
		/// Any string can be set as the tag in this stub; Unity throws when a tag not defined in
		/// the project is assigned.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			ownTransform = new Transform();
			ownTransform.gameObject = this;
			components.Add(ownTransform);
			EngineLoop.objects.Add(this);
		}

		internal GameObject(string name, Transform template) : this(name)
		{
			ownTransform.localPosition = template.localPosition;
			ownTransform.localScale = template.localScale;
			ownTransform.localRotation = template.localRotation;
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeInHierarchy
		{
			get { return selfActive && (ownTransform.parent == null || ownTransform.parent.gameObject.activeInHierarchy); }
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public bool activeSelf { get { return selfActive; } }

		public void SetActive(bool value)
		{
			selfActive = value;
			EngineLoop.Sync(this);
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (GameObject go in Hierarchy()) go.selfActive = state;
			EngineLoop.Sync(this);
		}

		internal List<GameObject> Hierarchy()
		{
			List<GameObject> list = new List<GameObject>();
			list.Add(this);
			foreach (Transform child in ownTransform.children) list.AddRange(child.gameObject.Hierarchy());
			return list;
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
				foreach (GameObject go in EngineLoop.objects.ToArray())
				{
					if (go.transform.parent == null && go.name == parts[0] && go.activeInHierarchy)
					{
						Transform t = go.transform.Find(parts[1]);
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				}
				return null;
			}
			foreach (GameObject go in EngineLoop.objects.ToArray())
			{
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			Type type = EngineLoop.FindType(className);
			return type == null ? null : AddComponent(type);
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return ownTransform;
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			components.Add(c);
			EngineLoop.Sync(this);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T) return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components) if (c is T) list.Add((T)(object)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		public Component GetComponentInChildren(Type type)
		{
			foreach (GameObject go in Hierarchy())
			{
				if (!go.activeInHierarchy) continue;
				Component c = go.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			foreach (GameObject go in Hierarchy())
			{
				if (!includeInactive && !go.activeInHierarchy) continue;
				list.AddRange(go.GetComponents<T>());
			}
			return list.ToArray();
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null);
		}

		/// <summary>
		/// A message that no script receives is dropped silently in this stub, whereas Unity's
		/// default RequireReceiver option logs an error.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour) EngineLoop.Call(c, methodName, value);
			}
		}
	}
}
