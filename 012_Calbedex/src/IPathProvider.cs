/// <summary>
/// Returns DownloadRequest values for the base, temp, log and config locations.
/// </summary>
internal interface IPathProvider
{
    DownloadRequest GetBasePath();
    DownloadRequest GetTempPath();
    DownloadRequest GetLogPath();
    DownloadRequest GetConfigPath();
}
