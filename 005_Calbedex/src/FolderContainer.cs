using System;
using System.Collections.Generic;
using System.Reflection;

internal sealed class FolderContainer : FileOperationResult
{
    public List<MetadataGroup> Folders;
}
