// Engine stand-in: UnityEvent, a list of listeners called in the order they were added. The
// listeners are runtime state: a copied component (Instantiate) gets an event of its own, empty.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent
	{
		[NonSerialized] readonly List<UnityAction> m_Calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { m_Calls.Add(call); }
		public void RemoveAllListeners() { m_Calls.Clear(); }
		public void Invoke() { foreach (UnityAction call in m_Calls.ToArray()) call(); }
	}
}
