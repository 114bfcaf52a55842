/*
 * Keeps one state handler per type. Create takes that handler's state as a T, calls Save on it and
 * returns it, and throws when no usable instance comes back. Hydrate calls Restore on an instance
 * and hands it back to the handler.
 */
using System;
using System.Collections.Generic;

internal sealed class DependencyContainer : StateHandlerBase
{
	private IDictionary<Type, IUntypedStateHandler> handlers;

	public override void Register<T>(IUntypedStateHandler handler)
	{
		if (handlers == null)
		{
			handlers = new Dictionary<Type, IUntypedStateHandler>();
		}
		// Registering the same type again replaces the earlier handler.
		handlers[typeof(T)] = handler;
	}

	public override T Create<T>()
	{
		T instance = default(T);
		IUntypedStateHandler handler;
		if (handlers.TryGetValue(typeof(T), out handler))
		{
			instance = handler.GetState() as T;
		}
		if (instance == null)
		{
			throw new InvalidOperationException(StringResolver.ResolveString(-1736936612));
		}
		instance.Save(this);
		return instance;
	}

	public override void Hydrate<T>(ref T instance)
	{
		if (instance == null)
		{
			return;
		}
		instance.Restore(this);
		IUntypedStateHandler handler;
		if (handlers.TryGetValue(typeof(T), out handler))
		{
			handler.SetState(instance);
		}
		// Clears the caller's variable, so the caller no longer holds the instance after handing
		// it back.
		instance = default(T);
	}
}
