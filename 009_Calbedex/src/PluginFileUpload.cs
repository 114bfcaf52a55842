/// <summary>
/// Wraps an uploaded plugin file. The constructor copies the sheet number, drawing external id and
/// source model guid from the service model after the base has taken the file. The revision starts
/// null and changes only through UpdateRevision.
/// </summary>
internal sealed class PluginFileUpload : UploadedFileBase
{
    private string sheetNumber;
    private string drawingExternalId;
    private string sourceModelGuid;
    private string revision;

    public PluginFileUpload(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File file) : base(file)
    {
        SetSheetNumber(file.SheetNumber);
        DrawingExternalId = file.DrawingExternalId;
        SourceModelGuid = file.SourceModelGuid;
    }

    public string GetSheetNumber()
    {
        return sheetNumber;
    }

    private void SetSheetNumber(string value)
    {
        sheetNumber = value;
    }

    /// <summary>
    /// This is the only copied value with a public setter. The sheet number and source model guid
    /// are fixed once the constructor has run.
    /// </summary>
    public string DrawingExternalId
    {
        get => drawingExternalId;
        set => drawingExternalId = value;
    }

    public string SourceModelGuid
    {
        get => sourceModelGuid;
        private set => sourceModelGuid = value;
    }

    public string GetRevision()
    {
        return revision;
    }

    private void SetRevision(string value)
    {
        revision = value;
    }

    public void UpdateRevision(string value)
    {
        SetRevision(value);
    }
}
