using System;

/// <summary>
/// Thrown by the clippers when they are asked for what they cannot do, such as a precision out of
/// range.
/// </summary>
internal sealed class ClipperException : Exception
{
    public ClipperException(string message)
        : base(message)
    {
    }
}
