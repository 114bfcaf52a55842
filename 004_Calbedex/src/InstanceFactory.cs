/*
 * Builds each T by its parameterless constructor, casts it to IRecordBase<T> and has it load from
 * this store; Save does nothing and Load resets the value to default.
 */
using System;

internal sealed class InstanceFactory : AbstractEntityStore
{
    public override T Create<T>()
    {
        var instance = Activator.CreateInstance<T>();
        var record = (IRecordBase<T>)instance;
        record.Load(this);
        return instance;
    }

    public override void Save<T>(IKeyValueStore store)
    {
    }

    public override void Load<T>(ref T value)
    {
        value = default(T);
    }
}
