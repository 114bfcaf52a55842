using System;

/// <summary>
/// Marks a command method that the page-client code writers list as dropped.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
internal sealed class IgnoreMarkerAttribute : Attribute
{
}
