using System;

/// <summary>
/// Exception type for generic error handling
/// </summary>
internal sealed class
    CodedException : Exception
{
    /// <summary>
    /// Code is optionally specified by the thrower, -1 otherwise
    /// </summary>
    private readonly int Code;

    /// <inheritdoc />
    public CodedException(string message, int? code = null) : base(message)
    {
        // -1 means that the thrower gave no code.
        Code = code.GetValueOrDefault(-1);
    }

    /// <inheritdoc />
    public CodedException(string message, Exception inner, int? code = null) : base(message, inner)
    {
        Code = code.GetValueOrDefault(-1);
    }

    /// <summary>
    /// Returns the code given by the thrower, or -1 when none was given.
    /// </summary>
    public int ErrorCode()
    {
        return Code;
    }
}
