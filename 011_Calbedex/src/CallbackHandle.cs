/*
 * Value type that bundles a completion callback taking a message and an exception, a nullable
 * success flag with three states, and a link.
 */
using System;

public struct CallbackHandle
{
    public Action<string, Exception> OnComplete;
    public bool? IsSuccess;
    public Uri Link;
}
