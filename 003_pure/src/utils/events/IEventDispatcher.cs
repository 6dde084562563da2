/*
 * Listener add and remove contracts for events with zero to three arguments. Each one can also
 * clear every listener through IEventInvoker.
 */
using System;

namespace pure.utils.events
{
	public interface IEventDispatcher : IEventInvoker
	{
		void AddListener(Action action);
		void RemoveListener(Action action);
	}

	/// <summary>
	/// The type parameters are covariant (out), so a dispatcher over a derived type converts to a
	/// dispatcher over its base type.
	/// </summary>
	public interface IEventDispatcher<out T> : IEventInvoker
	{
		void AddListener(Action<T> action);
		void RemoveListener(Action<T> action);
	}

	public interface IEventDispatcher<out T1, out T2> : IEventInvoker
	{
		void AddListener(Action<T1, T2> action);
		void RemoveListener(Action<T1, T2> action);
	}

	public interface IEventDispatcher<out T1, out T2, out T3> : IEventInvoker
	{
		void AddListener(Action<T1, T2, T3> action);
		void RemoveListener(Action<T1, T2, T3> action);
	}
}
