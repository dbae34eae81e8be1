// Engine stand-in: the base of every engine object. Instantiate deep-copies a hierarchy as Unity
// does (serialized fields copied, references inside the copy remapped); Destroy takes effect at the
// end of the frame, after which the object equals null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int instanceId = ++nextId;
		string m_Name = "";
		internal bool destroyed;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public int GetInstanceID() { return instanceId; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return instanceId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static Object Instantiate(Object original) { return Clone(original); }

		static Object Clone(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = GameObjectOf(original);
			if (source == null)
			{
				Object copy = original.CloneAsset();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>();
			GameObject clone = source.CloneTree(map);
			clone.name = source.name + "(Clone)";
			clone.transform.PlaceClone(source.transform);
			clone.AttachClone();
			return original is GameObject ? clone : (Object)map[original];
		}

		/// <summary>The GameObject an object is, or that a component sits on; null for an asset.</summary>
		static GameObject GameObjectOf(Object o) { return o as GameObject ?? (o is Component ? ((Component)o).gameObject : null); }

		/// <summary>Copy of an asset (texture, mesh, material...): fields copied, arrays duplicated.</summary>
		internal protected virtual Object CloneAsset()
		{
			var copy = (Object)MemberwiseClone();
			typeof(Object).GetField("instanceId", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(copy, ++nextId);
			for (Type t = GetType(); t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var array = f.GetValue(copy) as Array;
					if (array != null) f.SetValue(copy, array.Clone());
					var list = f.GetValue(copy) as IList;
					if (list != null && !(list is Array) && f.FieldType.IsGenericType)
						f.SetValue(copy, Activator.CreateInstance(f.FieldType, list));
				}
			return copy;
		}

		/// <summary>
		/// Copies what Unity serializes from one component to its copy: stand-in components copy every
		/// field not marked NonSerialized, project components their public and SerializeField fields.
		/// </summary>
		internal static void CopySerialized(object from, object to, Dictionary<object, object> map, Type stopAt)
		{
			for (Type t = from.GetType(); t != null && t != stopAt && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!engine && !f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0) continue;
					if (!engine && !Serializable(f.FieldType)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		static bool Serializable(Type t)
		{
			// Any struct counts as serializable here, unlike Unity, which serializes a project
			// struct only when it is marked Serializable; so a field of an unmarked struct type is
			// copied on Instantiate here but left at its default in Unity.
			if (t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// Arrays of arrays and lists of lists pass this test because only the innermost
			// element type is checked, unlike Unity, which serializes neither jagged nor nested
			// collections.
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsSerializable && !typeof(IEnumerable).IsAssignableFrom(t);
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			object mapped;
			if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
			Type t = value.GetType();
			if (t.IsValueType || value is string) return value;
			var array = value as Array;
			if (array != null)
			{
				var copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			var list = value as IList;
			if (list != null && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			if (t.IsSerializable && !(value is IEnumerable) && t.GetConstructor(Type.EmptyTypes) != null)
			{
				object copy = Activator.CreateInstance(t);
				CopySerialized(value, copy, map, typeof(object));
				return copy;
			}
			return value;
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Player.ScheduleDestroy(obj, t);
		}
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }

		internal virtual void DestroyNow() { destroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = GameObjectOf(target);
			if (go != null) go.transform.root.gameObject.MoveToScene(Player.DontDestroyScene);
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Player.AllGameObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled)) found.Add(c);
			}
			return found.ToArray();
		}
	}

	public enum HideFlags { None = 0, HideAndDontSave = 61 }

	public class ScriptableObject : Object { }
}
