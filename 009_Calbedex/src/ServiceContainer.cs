/*
 * Keeps one value holder per type and passes values out and back through it, attaching each value
 * on GetValue and detaching it on SetValue.
 */
using System;
using System.Collections.Generic;

internal sealed class ServiceContainer : ComponentStore
{
    private IDictionary<Type, IValueHolder> _holders;

    public override void Subscribe<T>(IValueHolder holder)
    {
        if (_holders == null)
        {
            _holders = new Dictionary<Type, IValueHolder>();
        }
        // Registering again for the same type replaces the earlier holder.
        _holders[typeof(T)] = holder;
    }

    public override T GetValue<T>()
    {
        T value = default(T);
        IValueHolder holder;
        if (_holders != null && _holders.TryGetValue(typeof(T), out holder))
        {
            value = holder.GetValue() as T;
        }
        // Throws both when no holder is registered and when the holder returns null or a value
        // that is not a T.
        if (value == null)
        {
            throw new InvalidOperationException(StringTable.kjf(1874134572));
        }
        value.Attach(this);
        return value;
    }

    public override void SetValue<T>(ref T value)
    {
        if (value == null)
        {
            return;
        }
        value.Detach(this);
        IValueHolder holder;
        if (_holders != null && _holders.TryGetValue(typeof(T), out holder))
        {
            holder.SetValue(value);
        }
        // Clears the caller's reference even when no holder took the value back.
        value = default(T);
    }
}
