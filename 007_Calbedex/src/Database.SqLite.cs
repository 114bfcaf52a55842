/*
 * Maps each type to a slot. Resolve rents an instance from T's slot and attaches this container to
 * it, and Release detaches it, returns it to the slot and clears the caller's variable. The
 * dictionary is created only in Register, so Resolve and Release need a Register call before them.
 */
using System;
using System.Collections.Generic;

internal sealed class ServiceContainer : EntityProvider
{
    private IDictionary<Type, IReferenceSlot> tables;

    public override void Register<T>(IReferenceSlot table)
    {
        tables ??= new Dictionary<Type, IReferenceSlot>();
        tables[typeof(T)] = table;
    }

    public override T Resolve<T>()
    {
        T result;
        result = default;
        if (tables.TryGetValue(typeof(T), out var table))
        {
            var obj = table.Rent() as T;
            result = obj;
        }

        // Covers both a missing registration and a rented object that is not a T.
        if (result == null)
            throw new InvalidOperationException("Failed to create an instance table");
        result.SetDatabase(this);
        return result;
    }

    public override void Release<T>(ref T table)
    {
        if (table == null)
            return;
        table.ResetDatabase(this);
        if (tables.TryGetValue(typeof(T), out var table1))
            table1.Return(table);
        table = default;
    }
}
