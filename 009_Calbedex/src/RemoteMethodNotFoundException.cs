using System;

/// <summary>
/// Raised when a page call names a method that the command group does not have.
/// </summary>
internal sealed class RemoteMethodNotFoundException : Exception
{
    public RemoteMethodNotFoundException(string message) : base(message)
    {
    }
}
