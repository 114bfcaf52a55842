/*
 * Entity provider that creates each instance with its parameterless constructor and attaches it to
 * this provider. Register does nothing, and Release clears the caller's reference.
 */
using System;

internal sealed class GenericActivator : EntityProvider
{
    public override T Resolve<T>()
    {
        T instance = Activator.CreateInstance<T>();
        // The cast throws when T does not implement ISyncable<T>.
        var syncable = (ISyncable<T>)instance;
        syncable.Attach(this);
        return instance;
    }

    public override void Register<T>(IReferenceSlot slot)
    {
    }

    public override void Release<T>(ref T instance)
    {
        instance = default(T);
    }
}
