using System;
using System.Collections.Generic;

internal sealed class FolderFileInfo
{
    public string FileName;
    public string GUID;
    public long FolderID;
}
