using System;
using System.Collections.Generic;

internal sealed class FileUpdateInfo : OperationResult
{
    public string FileId;
    public string FileName;
    public DateTime UpdatedDate;
    public long DisciplineId;
}
