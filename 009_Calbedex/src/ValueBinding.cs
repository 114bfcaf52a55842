/// <summary>
/// A model shared in the project: its platform record (id, name, date, hash), the local file it is
/// kept in, and the id of the discipline that shared it. The four outputs are the actions the
/// collaboration window takes on it: download if needed and link it, link it, remove its link, and
/// remove its link and file. (007's VersionedElementInfo is the same class under 007's names.)
/// </summary>
public sealed class ValueBinding : IRecordReader
{
    private readonly ExportRecord record;

    private readonly FileSource source;

    private readonly long disciplineId;

    public ValueBinding(ExportRecord record, FileSource source, long disciplineId)
    {
        this.record = record;
        this.source = source;
        this.disciplineId = disciplineId;
    }

    public ExportRecord GetRecordInfo()
    {
        return record;
    }

    public FileSource GetRecordBody()
    {
        return source;
    }

    /// <summary>
    /// True when the local file has to be fetched again: it is missing, or its hash differs from
    /// the platform's.
    /// </summary>
    public bool HasRecord()
    {
        if (GetRecordBody().CanView())
        {
            return GetRecordBody().GetPath() != GetRecordInfo().GetPath();
        }
        return true;
    }

    public long GetRecordId()
    {
        return disciplineId;
    }

    /// <summary>
    /// Downloads the file when the local copy is missing or stale, then links it.
    /// </summary>
    public OperationResult2 GetOutputA()
    {
        OperationResult2 result = new OperationResult2(GetRecordInfo().GetId().ToString(), true);
        if (HasRecord())
        {
            result = GetRecordInfo().GetDetails();
        }
        if (result.Success)
        {
            result = GetRecordBody().GetPrimaryItem();
        }
        return result;
    }

    public OperationResult2 GetOutputB()
    {
        return GetRecordBody().GetPrimaryItem();
    }

    public OperationResult2 GetOutputC()
    {
        return GetRecordBody().GetSecondaryItem();
    }

    public OperationResult2 GetOutputD()
    {
        return GetRecordBody().GetTertiaryItem();
    }
}
