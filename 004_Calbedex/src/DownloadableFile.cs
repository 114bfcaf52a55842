using System;
using System.Collections.Generic;

internal sealed class DownloadableFile : ItemBase
{
    public string DownloadUrl;
    public string FileName;
    public string NativeId;
    public long DisciplineId;
    /// <summary>
    /// Checksum is carried with the download URL so the downloaded file can be checked against it.
    /// </summary>
    public string CheckSum;
}
