using System;

/// <summary>
/// Marks a parameter whose argument must not be null.
/// </summary>
[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
internal sealed class MarkerAttribute3 : Attribute
{
}
