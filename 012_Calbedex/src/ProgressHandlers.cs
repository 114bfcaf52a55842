/*
 * Struct holding an error callback that takes a message and an exception, a nullable cancel flag
 * and an endpoint.
 */
using System;
public struct ProgressHandlers
{
    public Action<string, Exception> ErrorHandler;
    public bool? IsCancelled;
    public Uri Endpoint;
}
