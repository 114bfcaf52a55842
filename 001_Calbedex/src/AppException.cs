using System;

/// <summary>
/// The add-in's own error for a request that cannot be set up (headers, credential types).
/// </summary>
internal class AppException : Exception
{
    public AppException(string message) : base(message)
    {
    }

    public AppException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
