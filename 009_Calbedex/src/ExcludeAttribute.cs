using System;

/// <summary>
/// Marks a type or member that is kept out of a listing (Either, ItemCollection.Count); it carries
/// no data and changes no behaviour.
/// </summary>
[AttributeUsage(AttributeTargets.All, Inherited = false)]
internal sealed class ExcludeAttribute : Attribute
{
}
