// Engine stand-in: the legacy Animation component as bookkeeping of its clips; nothing moves. A
// playing state's time runs with the game clock times its speed, and the state stops once its
// clip has played through, so isPlaying turns false at the end of a clip. An enabled Animation
// plays its default clip, as Unity's "play automatically" does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; private set; }
		/// <summary>Stand-in control: the clip's length in seconds (Unity takes it from the clip's curves).</summary>
		public void StandInSetLength(float seconds) { length = seconds; }

		/// <summary>Reads a clip placeholder (.anim): a text file holding the clip's length in seconds.</summary>
		internal static Object Read(string file, Type type)
		{
			float seconds;
			float.TryParse(System.IO.File.ReadAllText(file).Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds);
			var clip = new AnimationClip();
			clip.StandInSetLength(seconds);
			return type.IsInstanceOfType(clip) ? clip : null;
		}
	}

	[Serializable]
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public float time;
		internal bool playing;

		public float length { get { return clip != null ? clip.length : 0f; } }
		public static implicit operator bool(AnimationState state) { return state != null; }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		List<AnimationState> states = new List<AnimationState>();
		float stamp;

		public AnimationState this[string name] { get { Advance(); return states.Find(s => s.name == name); } }
		public bool isPlaying { get { Advance(); return states.Exists(s => s.playing); } }
		public int GetClipCount() { return states.Count; }

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = clip });
		}

		/// <summary>Plays the default clip, adding it under its own name when it is not held yet.</summary>
		public bool Play()
		{
			if (clip == null) return false;
			if (!this[clip.name]) AddClip(clip, clip.name);
			return Play(clip.name);
		}
		/// <summary>Plays the named state from its start (or on, if it is playing) and stops the others.</summary>
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (!state)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState s in states)
				if (s != state) s.playing = false;
			if (!state.playing) state.time = 0f;
			state.playing = true;
			return true;
		}
		public void Stop()
		{
			foreach (AnimationState s in states) { s.playing = false; s.time = 0f; }
		}

		void Advance()
		{
			float dt = Time.time - stamp;
			stamp = Time.time;
			if (dt <= 0f) return;
			foreach (AnimationState s in states)
			{
				if (!s.playing) continue;
				s.time += dt * s.speed;
				if (s.time >= s.length) { s.playing = false; s.time = 0f; }
			}
		}

		internal override void OnEnableInternal()
		{
			stamp = Time.time;
			if (clip != null) Play();
		}
	}
}
