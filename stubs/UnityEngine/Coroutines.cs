// Engine stand-in: coroutines and what they wait on. StandIn.Player resumes them each frame
// after Update (null, WaitForSeconds, nested routines, async operations) or at the end of the frame.
using System;
using System.Collections;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		public bool isDone { get { return m_Done; } }
		/// <summary>
		/// Progress here is only 0 or 1, and allowSceneActivation is never read, unlike Unity,
		/// where progress rises during loading and holds at 0.9 while allowSceneActivation is
		/// false.
		/// </summary>
		public float progress { get { return m_Done ? 1f : 0f; } }
		public bool allowSceneActivation = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		enum Wait { Frame, Seconds, EndOfFrame, Routine, Operation, Custom }

		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool done;
		Wait wait;
		object waitingOn;
		float resumeAt;
		int lastStep = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
		}

		/// <summary>Runs the routine to its next yield.</summary>
		internal void Step()
		{
			if (done) return;
			lastStep = Player.FrameCount;
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); Stop(); return; }
			if (done) return;
			if (!more) { Stop(); return; }
			object y = routine.Current;
			waitingOn = y;
			if (y is WaitForSeconds) { wait = Wait.Seconds; resumeAt = Time.time + ((WaitForSeconds)y).seconds; }
			else if (y is WaitForEndOfFrame) wait = Wait.EndOfFrame;
			else if (y is Coroutine) wait = Wait.Routine;
			else if (y is AsyncOperation) wait = Wait.Operation;
			else if (y is CustomYieldInstruction) wait = Wait.Custom;
			else if (y is IEnumerator)
			{
				wait = Wait.Routine;
				waitingOn = owner.StartCoroutine((IEnumerator)y);
			}
			else wait = Wait.Frame;
		}

		/// <summary>Resumes the routine when what it waits on is over; endOfFrame tells which pass this is.</summary>
		internal void Poll(bool endOfFrame)
		{
			if (done || lastStep == Player.FrameCount && wait != Wait.EndOfFrame) return;
			if (endOfFrame != (wait == Wait.EndOfFrame)) return;
			switch (wait)
			{
				case Wait.Seconds: if (Time.time < resumeAt) return; break;
				case Wait.Routine: if (!((Coroutine)waitingOn).done) return; break;
				case Wait.Operation: if (!((AsyncOperation)waitingOn).isDone) return; break;
				case Wait.Custom: if (((CustomYieldInstruction)waitingOn).keepWaiting) return; break;
			}
			Step();
		}
	}
}
