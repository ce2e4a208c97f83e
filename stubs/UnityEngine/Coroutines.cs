// Stand-in for the engine (UnityEngine): coroutines, the yield instructions and Time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal MonoBehaviour Owner;
		internal IEnumerator Routine;
		internal string MethodName;
		internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
		internal object Wait;
		internal int YieldFrame;
		internal float Until;
		internal bool Done;
	}

	public class WaitForSeconds
	{
		internal readonly float Seconds;
		public WaitForSeconds(float seconds) { Seconds = seconds; }
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}

	public static class Time
	{
		private static float _timeScale = 1f;
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		/// <summary>
		/// These are internal here, while Unity gives scripts unscaledTime and frameCount as public
		/// read-only properties.
		/// </summary>
		internal static float unscaledTime { get; set; }
		internal static int frameCount { get; set; }
		public static float timeScale
		{
			get { return _timeScale; }
			set { _timeScale = Math.Max(0f, value); }
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = 0f;
			frameCount = 0;
			_timeScale = 1f;
		}
	}

	// Runs the coroutines: each starts at once up to its first yield, then resumes after the frame's Updates once
	// its yield is over.
	internal static class Coroutines
	{
		private static readonly List<Coroutine> _running = new List<Coroutine>();

		internal static void Reset() { _running.Clear(); }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var co = new Coroutine { Owner = owner, Routine = routine, MethodName = methodName };
			co.Stack.Push(routine);
			_running.Add(co);
			Advance(co);
			return co;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in _running.ToArray())
				if (co.Owner == (object)owner && match(co))
					Finish(co);
		}

		internal static void StopAll(MonoBehaviour owner) { Stop(owner, c => true); }

		private static void Finish(Coroutine co)
		{
			co.Done = true;
			co.Stack.Clear();
			_running.Remove(co);
		}

		private static void Advance(Coroutine co)
		{
			while (!co.Done)
			{
				IEnumerator top = co.Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					EngineHost.ReportException(e);
					Finish(co);
					return;
				}
				if (co.Done)
					return;
				if (!moved)
				{
					co.Stack.Pop();
					if (co.Stack.Count == 0)
						Finish(co);
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					co.Stack.Push(nested);
					continue;
				}
				if (current is Coroutine other && other.Done || current is AsyncOperation op && op.isDone)
					continue;
				co.Wait = current;
				co.YieldFrame = Time.frameCount;
				if (current is WaitForSeconds wait)
					co.Until = Time.time + wait.Seconds;
				return;
			}
		}

		internal static void Resume()
		{
			foreach (Coroutine co in _running.ToArray())
			{
				if (co.Done)
					continue;
				if (co.Owner._destroyed || !co.Owner.gameObject.activeInHierarchy)
				{
					Finish(co);
					continue;
				}
				if (Ready(co))
					Advance(co);
			}
		}

		private static bool Ready(Coroutine co)
		{
			object wait = co.Wait;
			if (wait is Coroutine other)
				return other.Done;
			if (wait is AsyncOperation op)
				return op.isDone;
			if (Time.frameCount <= co.YieldFrame)
				return false;
			return !(wait is WaitForSeconds) || Time.time >= co.Until;
		}
	}
}
