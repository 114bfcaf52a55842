internal static class ModelInfoExtensions
{
    /// <summary>
    /// Returns null for a null input; the model Id and the upload date are copied as they are.
    /// </summary>
    public static FileInfoRecord? ToRecordInfo(this BimApiClient.UncommittedModelInfo m)
    {
        if (m == null)
        {
            return null;
        }

        var record = new FileInfoRecord();
        record.SetModelId(m.Id);
        record.SetUploadedDate(m.UploadedDate);
        return record;
    }
}
