using System;

/// <summary>
/// Marks a vector's swizzle property (a reordering of its components) so the JSON resolver and the
/// code writers skip it.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
internal sealed class SwizzleAttribute : Attribute
{
}
