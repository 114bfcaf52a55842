/// <summary>
/// Catalog of files under a root path, with user, display and storage names, read-only and
/// connection checks, and path-based file and folder access.
/// </summary>
public interface IFileCatalog
{
    string GetRootPath();
    string GetUserName();
    string GetDisplayName();
    string GetStoragePath();
    bool IsReadOnly();
    bool IsConnected();
    DownloadRequest OpenFile(string path);
    DownloadRequest CreateFile(string path);
    DownloadRequest OpenFolder(string path);
    bool FileExists(string path);
    List<string> ListFileNames(string path);
}
