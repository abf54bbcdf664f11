// Stand-in for the Unity engine (not Unity's code): UnityEngine.Object, with Instantiate, Destroy and null on destroyed objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Base of everything the engine owns. A destroyed object compares equal to null (== and Equals).
	/// </summary>
	public class Object
	{
		internal bool m_destroyed;
		private string m_name;

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
			{
				return IsNull(a) && IsNull(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			if (other == null)
			{
				return m_destroyed;
			}
			return other is Object o && this == o;
		}

		public override int GetHashCode()
		{
			return RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		private static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_destroyed;
		}

		/// <summary>Takes effect at the end of the frame: OnDisable and OnDestroy are sent then.</summary>
		public static void Destroy(Object obj)
		{
			EngineHost.ScheduleDestroy(obj);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return Clone(original, null, true, null, null);
		}

		/// <summary>The copy keeps its local position, now relative to the new parent.</summary>
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return Clone(original, parent, false, null, null);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return Clone(original, parent, worldPositionStays, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return Clone(original, parent, true, position, rotation);
		}

		/// <summary>
		/// Copies a GameObject tree (or the tree holding a component), or a plain asset. The copy's components are
		/// woken (Awake, OnEnable) only once the whole copy is built and placed.
		/// </summary>
		private static T Clone<T>(T original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation) where T : Object
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object asset = (Object)original.MemberwiseClone();
				asset.m_destroyed = false;
				asset.name = original.name + "(Clone)";
				return (T)asset;
			}

			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component from && !(from is Transform))
				{
					Serializer.CopyFields(from, pair.Value, map);
				}
			}

			Transform t = copy.transform;
			t.SetParentQuietly(parent);
			if (position.HasValue)
			{
				t.position = position.Value;
				t.rotation = rotation.Value;
			}
			else if (worldStays || parent == null)
			{
				t.position = source.transform.position;
			}
			EngineHost.Refresh(copy);
			return (T)map[original];
		}

		private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name);
			copy.m_activeSelf = source.m_activeSelf;
			map[source] = copy;
			foreach (Component c in source.m_components)
			{
				Component cc;
				if (c is Transform t)
				{
					cc = copy.transform;
					cc.transform.localPosition = t.localPosition;
					cc.transform.localRotation = t.localRotation;
					cc.transform.localScale = t.localScale;
				}
				else
				{
					cc = (Component)Activator.CreateInstance(c.GetType(), true);
					cc.m_gameObject = copy;
					copy.m_components.Add(cc);
					if (c is Behaviour b)
					{
						((Behaviour)cc).m_enabled = b.m_enabled;
					}
				}
				map[c] = cc;
			}
			foreach (Transform child in source.transform.m_children)
			{
				CopyTree(child.gameObject, map).transform.SetParentQuietly(copy.transform);
			}
			return copy;
		}
	}

	/// <summary>
	/// What the engine's serializer does for the stand-in: public and [SerializeField] fields are serialized.
	/// Instantiate copies them (arrays, lists and [Serializable] classes deep, references into the copied tree
	/// remapped); AddComponent gives null ones an empty value, as the inspector would.
	/// </summary>
	internal static class Serializer
	{
		private static readonly object Skip = new object();

		private static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
					{
						yield return f;
					}
				}
			}
		}

		private static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.Assembly == typeof(Object).Assembly && !typeof(Object).IsAssignableFrom(t)
				&& !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
		}

		private static bool IsUnityEvent(Type t)
		{
			for (; t != null; t = t.BaseType)
			{
				if (t.Namespace == "UnityEngine.Events")
				{
					return true;
				}
			}
			return false;
		}

		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
			{
				object value = CopyValue(f.GetValue(from), f.FieldType, map, depth);
				if (value != Skip)
				{
					f.SetValue(to, value);
				}
			}
		}

		private static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
		{
			if (value == null || type.IsValueType || value is string)
			{
				return value;
			}
			if (value is Object o)
			{
				return map.TryGetValue(o, out Object copy) ? copy : o;
			}
			if (depth > 7)
			{
				return Skip;
			}
			if (value is Array array)
			{
				Type element = type.GetElementType();
				Array result = Array.CreateInstance(element, array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					object item = CopyValue(array.GetValue(i), element, map, depth + 1);
					result.SetValue(item == Skip ? null : item, i);
				}
				return result;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type element = type.GetGenericArguments()[0];
				IList result = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					object c = CopyValue(item, element, map, depth + 1);
					result.Add(c == Skip ? null : c);
				}
				return result;
			}
			if (IsUnityEvent(value.GetType()))
			{
				// Listeners added at run time are not serialized: the copy starts with none.
				return Activator.CreateInstance(value.GetType(), true);
			}
			if (IsSerializableClass(value.GetType()))
			{
				object result = Activator.CreateInstance(value.GetType(), true);
				CopyFields(value, result, map, depth + 1);
				return result;
			}
			return Skip;
		}

		/// <summary>Null serialized strings, arrays, lists, events and [Serializable] classes get an empty value.</summary>
		internal static void FillDefaults(object target, int depth = 0)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				if (f.GetValue(target) != null)
				{
					continue;
				}
				Type t = f.FieldType;
				if (t == typeof(string))
				{
					f.SetValue(target, "");
				}
				else if (t.IsArray)
				{
					f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				}
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				{
					f.SetValue(target, Activator.CreateInstance(t));
				}
				else if (depth < 7 && (IsSerializableClass(t) || (IsUnityEvent(t) && !t.IsAbstract)))
				{
					object value = Activator.CreateInstance(t, true);
					FillDefaults(value, depth + 1);
					f.SetValue(target, value);
				}
			}
		}
	}
}
