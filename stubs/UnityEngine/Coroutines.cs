// Stand-in for Unity's coroutines (Unity is not on this machine): YieldInstruction, WaitForSeconds (scaled time),
// WaitForFixedUpdate, WaitForEndOfFrame, Coroutine, and the scheduler that resumes them in the frame's phases.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Coroutines are kept as shared state in the Scheduler's running list. Start runs a routine up
	/// to its first yield. Resume turns each yielded value into a wait kind, stamped with the
	/// frame, fixed-step count or scaled-time deadline. A nested routine is treated differently:
	/// when it finishes, it resumes its waiters at once. The host calls RunPhase at each point of
	/// the frame, which resumes the coroutines that are due. Stop and StopOwner only mark
	/// coroutines done, and the next RunPhase drops them from the list.
	/// </summary>
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_methodName;
		internal bool m_done;
		internal Scheduler.Wait m_wait;
		internal int m_frame;
		internal double m_until;
		internal List<Coroutine> m_waiters;

		internal Coroutine() { }
	}

	internal static class Scheduler
	{
		internal enum Wait { Frame, Seconds, FixedUpdate, EndOfFrame, Coroutine }

		static readonly List<Coroutine> s_running = new List<Coroutine>();

		internal static void Clear()
		{
			s_running.Clear();
		}

		// Runs the routine to its first yield now, as Unity does.
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.m_gameObject.IsLive) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			if (routine == null) {
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_owner = owner;
			co.m_routine = routine;
			co.m_methodName = methodName;
			s_running.Add(co);
			Resume(co);
			return co;
		}

		static void Resume(Coroutine co)
		{
			bool more;
			try {
				more = co.m_routine.MoveNext();
			} catch (Exception e) {
				Host.Report(e);
				more = false;
			}
			if (co.m_done) {
				return;
			}
			if (!more) {
				co.m_done = true;
				if (co.m_waiters != null) {
					foreach (Coroutine waiter in co.m_waiters) {
						if (!waiter.m_done) {
							Resume(waiter);
						}
					}
				}
				return;
			}
			object y = co.m_routine.Current;
			co.m_frame = Time.frameCount;
			if (y is WaitForSeconds) {
				co.m_wait = Wait.Seconds;
				co.m_until = Time.s_time + ((WaitForSeconds)y).m_seconds;
			} else if (y is WaitForFixedUpdate) {
				co.m_wait = Wait.FixedUpdate;
				co.m_frame = Host.s_fixedSteps;
			} else if (y is WaitForEndOfFrame) {
				co.m_wait = Wait.EndOfFrame;
				co.m_frame = Host.s_inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
			} else if (y is Coroutine || y is IEnumerator) {
				Coroutine inner = y as Coroutine ?? co.m_owner.StartCoroutine((IEnumerator)y);
				if (inner == null || inner.m_done) {
					co.m_wait = Wait.Frame;
				} else {
					co.m_wait = Wait.Coroutine;
					if (inner.m_waiters == null) {
						inner.m_waiters = new List<Coroutine>();
					}
					inner.m_waiters.Add(co);
				}
			} else {
				co.m_wait = Wait.Frame;
			}
		}

		internal static void RunPhase(Wait phase)
		{
			int count = s_running.Count;
			for (int i = 0; i < count; i++) {
				Coroutine co = s_running[i];
				if (co.m_done) {
					continue;
				}
				bool due;
				switch (co.m_wait) {
				case Wait.Frame:
					due = phase == Wait.Frame && Time.frameCount > co.m_frame;
					break;
				case Wait.Seconds:
					due = phase == Wait.Frame && Time.frameCount > co.m_frame && Time.s_time >= co.m_until - 1e-5;
					break;
				case Wait.FixedUpdate:
					due = phase == Wait.FixedUpdate && Host.s_fixedSteps > co.m_frame;
					break;
				case Wait.EndOfFrame:
					due = phase == Wait.EndOfFrame && Time.frameCount >= co.m_frame;
					break;
				default:
					due = false;
					break;
				}
				if (due) {
					Resume(co);
				}
			}
			s_running.RemoveAll(c => c.m_done);
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in s_running) {
				if (co.m_owner == owner && !co.m_done && match(co)) {
					co.m_done = true;
				}
			}
		}

		internal static void StopOwner(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_running) {
				if (ReferenceEquals(co.m_owner, owner)) {
					co.m_done = true;
				}
			}
		}
	}
}
