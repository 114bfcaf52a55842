using System;

/// <summary>
/// Marks a vector's swizzle view (XY, ZYX, ...): the JSON contract resolvers, the TypeScript
/// writer and the code archive leave such members out.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public sealed class SwizzleAttribute : Attribute
{
}
