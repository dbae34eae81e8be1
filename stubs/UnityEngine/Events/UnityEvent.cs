// Engine stand-in: UnityEvent, a list of listeners called in the order they were added. The
// listeners are runtime state: a copied component (Instantiate) gets an event of its own, empty.
// Persistent listeners (a target object and a method name, as a prefab holds them) are serialized
// and follow the copy, their targets remapped to the copied objects; they are called first.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent
	{
		[NonSerialized] readonly List<UnityAction> m_Calls = new List<UnityAction>();
		List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		[Serializable]
		class PersistentCall
		{
			public Object target;
			public string methodName;
		}

		public void AddListener(UnityAction call) { m_Calls.Add(call); }
		/// <summary>Stand-in control: a listener as a prefab holds it, the named method of target.</summary>
		public void AddPersistentListener(Object target, string methodName)
		{
			m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
		}
		public void RemoveAllListeners() { m_Calls.Clear(); }
		public void Invoke()
		{
			foreach (PersistentCall p in m_PersistentCalls.ToArray())
				p.target.GetType().GetMethod(p.methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(p.target, null);
			foreach (UnityAction call in m_Calls.ToArray()) call();
		}
	}
}
