using System;

/// <summary>
/// Marks a type whose instances keep the values they were built with.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
internal sealed class FrozenAttribute : Attribute
{
}
