/*
 * Attaches one byte, readable as `Value`, to a class, struct, method, interface or delegate, once
 * per target and not inherited.
 */
using System;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = false, Inherited =false)]
[MarkerAttribute2]
internal sealed class ByteTagAttribute : Attribute
{
    public readonly byte Value;

    public ByteTagAttribute(byte value)
    {
        this.Value = value;
    }
}
