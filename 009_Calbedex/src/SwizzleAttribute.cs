using System;

/// <summary>
/// Marks a vector property that returns its components in another order or number (XY, ZYX, ...).
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
internal sealed class SwizzleAttribute : Attribute
{
}
