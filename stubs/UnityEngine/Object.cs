// Stand-in for the game engine's UnityEngine.Object: the base of every scene object and asset.
// Unity's null check (a destroyed object equals null), Instantiate with references remapped
// inside the clone, Destroy at the end of the frame, DontDestroyOnLoad and FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public partial class Object
	{
		private string _name = string.Empty;
		internal bool destroyed;
		private static int _nextId = 1;
		private readonly int _id = _nextId++;

		public virtual string name { get { return _name; } set { _name = value; } }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }

		public override int GetHashCode() { return _id; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, position, rotation);
		}

		public static void Destroy(Object obj) { Engine.QueueDestroy(obj, 0f); }

		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}

		internal Object CloneShallow() { return (Object)MemberwiseClone(); }
	}

	/// <summary>
	/// Instantiate: copies a GameObject hierarchy (or the hierarchy of a component) with all its
	/// components, then points every reference into the original hierarchy at its copy.
	/// </summary>
	internal static class Cloner
	{
		public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject root = original as GameObject ?? (original as Component)?.gameObject;
			if (root == null)
			{
				Object copy = original.CloneShallow();
				copy.destroyed = false;
				// Unity names every instantiated copy with "(Clone)". A copy made on this path
				// keeps the original's name.
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<GameObject> made = new List<GameObject>();
			GameObject clone = CopyTree(root, null, map, made);
			clone.name = root.name + "(Clone)";
			if (position.HasValue) clone.transform.position = position.Value;
			if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			foreach (GameObject go in made)
				foreach (Component c in go.components)
					Remap(c, map);
			Engine.Register(made);
			return original is GameObject ? clone : (Object)map[original];
		}

		private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map, List<GameObject> made)
		{
			GameObject go = new GameObject(source.name, false);
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeFlag = source.activeFlag;
			map[source] = go;
			made.Add(go);
			Transform t = go.transform;
			map[source.transform] = t;
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			if (parent != null) t.SetParentRaw(parent);
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				// Unity copies only serialized fields into a clone. MemberwiseClone copies every
				// field, private ones included, and Remap then rewires, copies or clears them. So
				// fields that Unity would not carry over are shared or copied here.
				Component copy = (Component)c.CloneShallow();
				copy.destroyed = false;
				copy.ResetForClone(go);
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children.ToArray())
				CopyTree(child.gameObject, t, map, made);
			return go;
		}

		private static void Remap(Component c, Dictionary<object, object> map)
		{
			for (Type type = c.GetType(); type != null && type != typeof(Component); type = type.BaseType)
			{
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedCloneAttribute), false)) continue;
					object value = f.GetValue(c);
					if (value == null) continue;
					object mapped;
					if (value is Object && map.TryGetValue(value, out mapped))
					{
						f.SetValue(c, mapped);
					}
					else if (value is Array array && !(value is string))
					{
						Array copy = (Array)array.Clone();
						for (int i = 0; i < copy.Length; i++)
						{
							object e = copy.GetValue(i);
							if (e != null && map.TryGetValue(e, out mapped)) copy.SetValue(mapped, i);
						}
						f.SetValue(c, copy);
					}
					else if (value is Delegate)
					{
						f.SetValue(c, null);
					}
					else if (value is IDictionary dict && value.GetType().IsGenericType)
					{
						IDictionary copy = (IDictionary)Activator.CreateInstance(value.GetType());
						foreach (DictionaryEntry e in dict) copy[e.Key] = e.Value;
						f.SetValue(c, copy);
					}
					else if (value is IList list && value.GetType().IsGenericType && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
					{
						IList copy = (IList)Activator.CreateInstance(value.GetType());
						foreach (object e in list)
							copy.Add(e != null && map.TryGetValue(e, out mapped) ? mapped : e);
						f.SetValue(c, copy);
					}
				}
			}
		}
	}

	/// <summary>Marks engine-internal fields that a clone must not share or remap.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	internal class NonSerializedCloneAttribute : Attribute { }
}
