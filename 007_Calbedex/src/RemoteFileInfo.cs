using System;
using System.Collections.Generic;

internal sealed class RemoteFileInfo : OperationResult
{
    public string DownloadUrl;
    public string FileName;
    public string NativeId;
    public long DisciplineId;
    public string CheckSum;
}
