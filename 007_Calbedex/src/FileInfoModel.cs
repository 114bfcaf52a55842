using System;
using System.Collections.Generic;

internal sealed class FileInfoModel
{
    public string FileName;
    public string GUID;
    public long FolderID;
}
