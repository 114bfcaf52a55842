/// <summary>
/// Loads the summary, the details and the history as separate jobs.
/// </summary>
internal interface IDefaultSettings { DownloadJob LoadSummary(); DownloadJob LoadDetails(); DownloadJob LoadHistory(); }
