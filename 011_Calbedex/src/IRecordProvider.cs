/// <summary>
/// Seven one-argument reads and conversions, including importing from a file upload request and
/// returning file download details.
/// </summary>
internal interface IRecordProvider
{
    bsx ReadRecords(aoo p0);

    arr ReadBlocks(bxb p0);

    ahj ImportRecord(FileUploadRequest p0);

    bzu CreateHandle(rt p0);

    cde ReadHandler(ajh p0);

    xg ReadProvider(bqi p0);

    FileDownloadInfo ReadFile(awo p0);
}
