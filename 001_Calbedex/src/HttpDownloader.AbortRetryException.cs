using System;

internal sealed partial class HttpDownloader
{
    /// <summary>
    /// Thrown by a stream callback to have the download tried again (see RetryStreamContinuation).
    /// </summary>
    public sealed class AbortRetryException : Exception
    {
    }
}
