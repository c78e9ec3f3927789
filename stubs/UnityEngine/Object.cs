// Stand-in for UnityEngine.Object: names, Unity's null for destroyed objects, Instantiate, Destroy, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] string objectName;
		[NonSerialized] internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other) || (other == null && destroyed);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public static Object Instantiate(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject || original is Component)
			{
				return Cloner.Clone(original);
			}
			// This is a shallow copy that keeps the original's name and shares its reference-type
			// fields, whereas Unity appends "(Clone)" to the copy's name.
			Object copy = (Object)original.MemberwiseClone();
			return copy;
		}

		public static void Destroy(Object obj)
		{
			// Destruction happens during the call, so obj == null is true right after Destroy;
			// Unity delays the destroy until after the current Update loop, and the object
			// compares non-null until then.
			if (IsNull(obj)) return;
			if (obj is GameObject)
			{
				GameObject go = (GameObject)obj;
				go.transform.parent = null;
				go.SetActive(false);
				foreach (GameObject each in go.Hierarchy())
				{
					foreach (Component c in each.components) c.destroyed = true;
					each.destroyed = true;
					EngineLoop.objects.Remove(each);
				}
			}
			else if (obj is Component)
			{
				Component c = (Component)obj;
				if (c is Behaviour) ((Behaviour)c).enabled = false;
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else
			{
				obj.destroyed = true;
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineLoop.objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
	}

	// Copies a GameObject hierarchy the way Instantiate does: component fields copied, references into the hierarchy re-pointed.
	static class Cloner
	{
		public static Object Clone(Object original)
		{
			GameObject sourceRoot = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject cloneRoot = CloneTree(sourceRoot, null, map);
			cloneRoot.name = sourceRoot.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			}
			EngineLoop.Sync(cloneRoot);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name, source.transform);
			copy.layer = source.layer;
			copy.tag = source.tag;
			copy.selfActive = source.selfActive;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.gameObject = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			if (parent != null) copy.transform.SetParentRaw(parent);
			foreach (Transform child in source.transform.children)
			{
				CloneTree(child.gameObject, copy.transform, map);
			}
			return copy;
		}

		static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Private fields are copied too, skipping only [NonSerialized] fields and
					// delegates. Unity's Instantiate copies only serialized fields, so private
					// state starts fresh there but carries over here.
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					f.SetValue(target, Remap(f.GetValue(source), map));
				}
			}
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			object mapped;
			if (map.TryGetValue(value, out mapped)) return mapped;
			if (value is Array)
			{
				Array array = (Array)((Array)value).Clone();
				for (int i = 0; i < array.Length; i++) array.SetValue(Remap(array.GetValue(i), map), i);
				return array;
			}
			if (value is IList && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>) || value is ArrayList)
			{
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object each in (IList)value) list.Add(Remap(each, map));
				return list;
			}
			return value;
		}
	}
}
