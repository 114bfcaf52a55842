/// <summary>
/// Four ways of resolving a value, each of which returns a job.
/// </summary>
internal interface ICredentialSource { DownloadJob ResolveValue(); DownloadJob GetFallbackValue(); DownloadJob GetAlternateValue(); DownloadJob GetDefaultValue(); }
