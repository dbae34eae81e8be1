// Stand-in for the StateKitLite state machine (Prime31), written from its callers. A subclass names
// its states with an enum and writes <State>_Enter, <State>_Tick and <State>_Exit methods (any of
// them, any access). Setting initialState or currentState to another state runs the old state's
// _Exit, then the new state's _Enter, at once; Update runs the current state's _Tick each frame
// (a subclass that writes its own Update has no ticks, as in the engine).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Prime31.StateKitLite
{
	public class StateKitLite<TEnum> : MonoBehaviour where TEnum : struct
	{
		TEnum state;
		bool hasState;
		Action tick;

		/// <summary>The first state: setting it enters it.</summary>
		protected TEnum initialState { set { currentState = value; } }

		protected TEnum currentState
		{
			get { return state; }
			set
			{
				if (hasState && EqualityComparer<TEnum>.Default.Equals(state, value)) return;
				Action exit = hasState ? Find("Exit") : null;
				if (exit != null) exit();
				state = value;
				hasState = true;
				tick = Find("Tick");
				Action enter = Find("Enter");
				if (enter != null) enter();
			}
		}

		void Update()
		{
			if (tick != null) tick();
		}

		/// <summary>The current state's method "<State>_<step>" with no parameters, or null.</summary>
		Action Find(string step)
		{
			string name = state + "_" + step;
			for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null) return (Action)Delegate.CreateDelegate(typeof(Action), this, m);
			}
			return null;
		}
	}
}
