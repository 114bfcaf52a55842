using System;

/// <summary>
/// Per-type flag bytes attached to a class, field or parameter: one byte for the whole target or
/// one byte per part of it.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter | AttributeTargets.Event, AllowMultiple = false, Inherited = false)]
[MarkerAttribute2]
internal sealed class PayloadAttribute : Attribute
{
    public readonly byte[] Values;

    public PayloadAttribute(byte value)
    {
        Values = new byte[] { value };
    }

    public PayloadAttribute(byte[] values)
    {
        Values = values;
    }
}
