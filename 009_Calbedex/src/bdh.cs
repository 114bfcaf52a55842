using System;

/// <summary>
/// Thrown by the clippers when they are asked for what they cannot do, such as a precision out of
/// range.
/// </summary>
internal sealed class bdh : Exception
{
    public bdh(string message)
        : base(message)
    {
    }
}
