using System;

/// <summary>
/// Exception carrying a service fault from the error catalog
/// </summary>
internal sealed class ServiceFaultException : Exception
{
    private readonly ErrorCatalog.Message2 fault;

    public ServiceFaultException(string message, ErrorCatalog.Message2 fault) : base(message)
    {
        this.fault = fault;
    }

    public ServiceFaultException(string message, ErrorCatalog.Message2 fault, Exception innerException) : base(message, innerException)
    {
        this.fault = fault;
    }

    public ErrorCatalog.Message2 GetFault()
    {
        return fault;
    }
}
