/*
 * Maps each service type to one value holder: Store registers the holder, Load takes its value and
 * attaches this container, and Restore detaches the instance and puts it back.
 */
using System;
using System.Collections.Generic;

internal sealed class ServiceContainer : ResourceLoader
{
	IDictionary<Type, IValueHolder> holders;

	public override void Store<T>(IValueHolder holder)
	{
		// Created on the first Store, so Load needs at least one Store before it.
		holders ??= new Dictionary<Type, IValueHolder>();
		holders[typeof(T)] = holder;
	}

	public override T Load<T>()
	{
		var service = (T)default;

		var scopedServiceFactory = holders;
		if (scopedServiceFactory.TryGetValue(typeof(T), out var holder))
		{
			var serviceNullable = holder.GetValue() as T;
			service = serviceNullable;
		}

		// Reached both when no holder exists for T and when the held value is null or not a T.
		if (service == null)
		{
			throw new InvalidOperationException(StringResolver.Resolve(539510849));
		}

		service.SetClient(this);
		return service;
	}

	public override void Restore<T>(ref T instance)
	{
		if (instance == null)
		{
			return;
		}

		instance.ReleaseClient(this);

		if (holders.TryGetValue(typeof(T), out var holder))
		{
			holder.SetValue(instance);
		}

		// Clears the caller's reference so the handed-back instance is not used afterwards.
		instance = default;
	}
}
