// Stand-in for the Unity engine: coroutines (Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame) and
// Invoke timers, resumed by the frame loop on simulated, time-scaled time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// Something a coroutine can wait on until it reports done (WWW, AsyncOperation).
	internal interface IAwaitable
	{
		bool IsDone { get; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { None, Frame, Seconds, EndOfFrame, Other }

		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal Wait wait;
		internal int waitFrame;
		internal float resumeTime;
		internal Coroutine waitCoroutine;
		internal IAwaitable waitAwaitable;

		internal bool Ready(Wait phase)
		{
			if (done) return false;
			switch (wait)
			{
				case Wait.Frame: return phase == Wait.Frame && Time.frameCount > waitFrame;
				case Wait.Seconds: return phase == Wait.Frame && Time.frameCount > waitFrame && Time.time >= resumeTime;
				case Wait.EndOfFrame: return phase == Wait.EndOfFrame;
				case Wait.Other:
					if (phase != Wait.Frame) return false;
					if (waitCoroutine != null) return waitCoroutine.done;
					if (waitAwaitable != null) return waitAwaitable.IsDone;
					return true;
			}
			return false;
		}
	}

	internal static class Coroutines
	{
		internal static readonly List<Coroutine> all = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, methodName = methodName };
			c.stack.Push(routine);
			owner.coroutines.Add(c);
			all.Add(c);
			Step(c);
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in owner.coroutines.ToArray())
			{
				if (match(c)) Finish(c);
			}
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in owner.coroutines.ToArray()) Finish(c);
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			c.stack.Clear();
			c.owner.coroutines.Remove(c);
			all.Remove(c);
		}

		// Runs the coroutine until its next yield.
		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(c);
					return;
				}
				if (c.done) return;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0)
					{
						Finish(c);
						return;
					}
					continue;
				}
				object y = top.Current;
				c.waitFrame = Time.frameCount;
				c.waitCoroutine = null;
				c.waitAwaitable = null;
				if (y is IEnumerator)
				{
					c.stack.Push((IEnumerator)y);
					continue;
				}
				if (y is WaitForSeconds)
				{
					c.wait = Coroutine.Wait.Seconds;
					c.resumeTime = Time.time + ((WaitForSeconds)y).seconds;
				}
				else if (y is WaitForEndOfFrame) c.wait = Coroutine.Wait.EndOfFrame;
				else if (y is Coroutine)
				{
					c.wait = Coroutine.Wait.Other;
					c.waitCoroutine = (Coroutine)y;
				}
				else if (y is IAwaitable)
				{
					c.wait = Coroutine.Wait.Other;
					c.waitAwaitable = (IAwaitable)y;
				}
				else c.wait = Coroutine.Wait.Frame;
				return;
			}
		}

		// Resumes every coroutine whose wait ends in this phase of the frame.
		internal static void Resume(Coroutine.Wait phase)
		{
			foreach (Coroutine c in all.ToArray())
			{
				if (c.done || c.owner.destroyed) continue;
				if (c.Ready(phase)) Step(c);
			}
		}
	}

	internal static class Invokes
	{
		class Pending
		{
			public MonoBehaviour owner;
			public string methodName;
			public float time;
			public int frame;
		}

		static readonly List<Pending> pending = new List<Pending>();

		internal static void Clear()
		{
			pending.Clear();
		}

		internal static void Add(MonoBehaviour owner, string methodName, float delay)
		{
			pending.Add(new Pending { owner = owner, methodName = methodName, time = Time.time + delay, frame = Time.frameCount });
		}

		internal static void Cancel(MonoBehaviour owner, string methodName)
		{
			pending.RemoveAll(p => p.owner == (object)owner && (methodName == null || p.methodName == methodName));
		}

		// Calls every Invoke that is due, earliest first.
		internal static void Run()
		{
			while (true)
			{
				Pending next = null;
				foreach (Pending p in pending)
				{
					if (p.frame < Time.frameCount && p.time <= Time.time && (next == null || p.time < next.time)) next = p;
				}
				if (next == null) return;
				pending.Remove(next);
				if (!next.owner.destroyed) Messages.CallByName(next.owner, next.methodName, null, false);
			}
		}
	}
}
