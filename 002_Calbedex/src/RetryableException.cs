using System;

/// <summary>
/// Thrown by a ContentDownloader continuation to have the download tried again.
/// </summary>
internal sealed class RetryableException : Exception
{
}
