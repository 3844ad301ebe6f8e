// Stand-in for Steamworks.NET's Callback<T> (the Steam client is not on this machine): Create registers a
// handler per callback type; the stand-in's Steam calls raise the results through them at once, in order.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		static readonly List<Callback<T>> s_registered = new List<Callback<T>>();
		readonly DispatchDelegate m_func;

		static Callback()
		{
			CallbackDispatcher.s_clears.Add(s_registered.Clear);
		}

		public Callback(DispatchDelegate func)
		{
			m_func = func;
			s_registered.Add(this);
		}

		public static Callback<T> Create(DispatchDelegate func)
		{
			return new Callback<T>(func);
		}

		internal static void Raise(T param)
		{
			CallbackDispatcher.Post(() =>
			{
				foreach (Callback<T> callback in s_registered.ToArray())
					callback.m_func(param);
			});
		}
	}

	// Results are raised one after the other: a result posted from inside a handler waits until that handler returns.
	static class CallbackDispatcher
	{
		internal static readonly List<Action> s_clears = new List<Action>();
		static readonly Queue<Action> s_pending = new Queue<Action>();
		static bool s_dispatching;

		internal static void Post(Action dispatch)
		{
			s_pending.Enqueue(dispatch);
			if (s_dispatching)
				return;
			s_dispatching = true;
			try
			{
				while (s_pending.Count > 0)
					s_pending.Dequeue()();
			}
			finally
			{
				s_dispatching = false;
			}
		}

		internal static void Reset()
		{
			foreach (Action clear in s_clears)
				clear();
			s_pending.Clear();
		}
	}
}
