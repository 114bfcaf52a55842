/*
 * Exception that carries an ErrorContext and a retryable flag alongside its message and inner
 * exception.
 */
using System;

internal sealed class ErrorContextException(
    string message,
    Exception exception,
    ErrorContext errorContext,
    bool retryable)
    : Exception(message, exception)
{
    public ErrorContext GetErrorContext()
    {
        return errorContext;
    }

    public bool IsRetryable()
    {
        return retryable;
    }
}
