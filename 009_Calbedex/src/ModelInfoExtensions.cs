internal static class ModelInfoExtensions
{
    /// <summary>
    /// Returns null for a null input; the model Id is stored as the byte count and the upload date
    /// as the last write time.
    /// </summary>
    public static FileInfoRecord? ToRecordInfo(this BimApiClient.UncommittedModelInfo m)
    {
        if (m == null)
        {
            return null;
        }

        var record = new FileInfoRecord();
        record.SetByteCount(m.Id);
        record.SetLastWriteTime(m.UploadedDate);
        return record;
    }
}
