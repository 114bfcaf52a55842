using System;
using System.Collections.Generic;

/// <summary>
/// Fields are public and mutable, so a caller that shares an instance also shares its changes.
/// </summary>
internal sealed class FileRecord2 : ItemBase
{
    public string FileId;
    public string FileName;
    public DateTime UpdatedDate;
    public long DisciplineId;
}
