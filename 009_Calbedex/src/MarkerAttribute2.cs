using System;

/// <summary>
/// Marks an attribute type that the assembly keeps for itself.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
internal sealed class MarkerAttribute2 : Attribute
{
}
