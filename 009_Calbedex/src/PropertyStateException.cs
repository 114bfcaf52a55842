using System;

/// <summary>
/// Thrown when a property's value is read before the property was filled.
/// </summary>
internal sealed class PropertyStateException : InvalidOperationException
{
    public PropertyStateException(string message) : base(message)
    {
    }
}
