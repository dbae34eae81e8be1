// Engine stand-in: Component, Behaviour and MonoBehaviour. Messages (Awake, OnEnable, Start,
// Update, ...) are found by name, private ones too, and run by StandIn.Player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public void BroadcastMessage(string methodName) { go.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object value) { go.BroadcastMessage(methodName, value); }

		internal override void DestroyNow()
		{
			// Destroying a Transform is ignored without any message in this stub, unlike Unity,
			// which logs an error and keeps the Transform.
			if (destroyed || this is Transform) return;
			var b = this as Behaviour;
			if (b != null) b.Destroyed();
			go.components.Remove(this);
			destroyed = true;
		}
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;
		[NonSerialized] bool onEnableCalled;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (go == null || !go.activeInHierarchy || !awoken) return;
				if (value) CallEnable();
				else CallDisable();
			}
		}
		public bool isActiveAndEnabled { get { return m_Enabled && go != null && go.activeInHierarchy; } }

		internal void OnActivated()
		{
			if (!awoken)
			{
				awoken = true;
				Message("Awake");
				// Scripts converted from UnityScript keep their top-level code in Main, which runs with Awake.
				Message("Main");
				if (destroyed || !go.activeInHierarchy) return;
			}
			if (m_Enabled) CallEnable();
		}
		internal void OnDeactivated()
		{
			if (onEnableCalled) CallDisable();
			var m = this as MonoBehaviour;
			if (m != null) m.StopAllCoroutines();
		}
		internal void Destroyed()
		{
			if (onEnableCalled) CallDisable();
			if (awoken) Message("OnDestroy");
			var m = this as MonoBehaviour;
			if (m != null) m.StopAllCoroutines();
		}
		void CallEnable() { onEnableCalled = true; OnEnableInternal(); Message("OnEnable"); }
		void CallDisable() { onEnableCalled = false; OnDisableInternal(); Message("OnDisable"); }
		/// <summary>Hooks for stand-in components that react to being switched on and off.</summary>
		internal virtual void OnEnableInternal() { }
		internal virtual void OnDisableInternal() { }

		internal virtual void Message(string name) { }
	}

	public class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		[NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		[NonSerialized] internal readonly List<KeyValuePair<float, string>> invokes = new List<KeyValuePair<float, string>>();

		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			string key = type.FullName + ":" + name + ":" + args;
			MethodInfo found;
			lock (methods)
			{
				if (methods.TryGetValue(key, out found)) return found;
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length == args) { found = m; break; }
				methods[key] = found;
			}
			return found;
		}

		/// <summary>Calls a message method by name; one that returns IEnumerator runs as a coroutine.</summary>
		internal bool Receive(string name, object value)
		{
			// A method taking the value, unless there is none or the value is null and one takes nothing.
			MethodInfo none = FindMethod(GetType(), name, 0), one = FindMethod(GetType(), name, 1);
			if (one == null || value == null && none != null)
			{
				if (none == null) return false;
				Invoke(none, null);
			}
			else Invoke(one, new[] { value });
			return true;
		}
		internal override void Message(string name) { Receive(name, null); }

		void Invoke(MethodInfo m, object[] args)
		{
			object result;
			try { result = m.Invoke(this, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return; }
			var routine = result as IEnumerator;
			if (routine != null) StartCoroutine(routine);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine(this, routine);
			coroutines.Add(c);
			c.Step();
			return c;
		}
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) c.Stop(); }

		public void Invoke(string methodName, float time) { invokes.Add(new KeyValuePair<float, string>(Time.time + time, methodName)); }

		/// <summary>Runs the Invoke calls that are due.</summary>
		internal void RunInvokes()
		{
			foreach (var due in invokes.FindAll(i => i.Key <= Time.time))
			{
				invokes.Remove(due);
				// A due Invoke goes through Receive, so if there is no parameterless method of
				// that name, a one-parameter method is called with null; Unity's Invoke calls only
				// methods that take no parameters.
				if (!destroyed) Receive(due.Value, null);
			}
		}

		public static void print(object message) { Debug.Log(message); }
	}
}
