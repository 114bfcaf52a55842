using System;

/// <summary>
/// Thrown when the user answers a confirmation prompt with Cancel, so the operation stops.
/// </summary>
internal sealed class CancelledOperationException : Exception
{
    public CancelledOperationException(string message) : base(message)
    {
    }
}
