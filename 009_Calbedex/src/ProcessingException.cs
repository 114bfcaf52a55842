/*
 * An exception that wraps a message and an inner exception and adds a bfb context value and a
 * retryable flag. The constructor sets both once through private setters, and the hostFailure
 * argument becomes the retryable flag.
 */
using System;

internal sealed class ProcessingException : Exception
{
    private bfb context;
    private bool retryable;

    public ProcessingException(string message, Exception inner, bfb coreOperationResponse, bool hostFailure) : base(message, inner)
    {
        SetContext(coreOperationResponse);
        SetRetryable(hostFailure);
    }

    public bfb GetContext()
    {
        return context;
    }

    private void SetContext(bfb value)
    {
        context = value;
    }

    public bool IsRetryable()
    {
        return retryable;
    }

    private void SetRetryable(bool value)
    {
        retryable = value;
    }
}
