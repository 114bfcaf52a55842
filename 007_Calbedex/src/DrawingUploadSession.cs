/// <summary>
/// Item record that builds a FileMetadata upload model from its source CAD item's options when it
/// is constructed and keeps a separate drawing name. BuildingModelMapper later turns that metadata
/// into a BuildingModel2dUpload. SyncDrawingId refreshes the session name from the CAD item.
/// </summary>
internal sealed class DrawingUploadSession : ItemRecord
{
    private string drawingName;
    private readonly FileMetadata uploadModel;

    public DrawingUploadSession(SheetItem sheet, DataRecord record, string name, string value)
        : base(sheet, record)
    {
        CadItem item = GetSource().GetCadItem();
        // The CAD item must have options before anything else happens. Without them the
        // constructor throws and no metadata is built.
        ArgumentGuards.ThrowIfNull(item.Options, ResourceStringLoader.LookupString(1372564053), ResourceStringLoader.LookupString(1372564039));
        SetDrawingName(name);

        var metadata = new FileMetadata();
        var request = new RequestData();
        // Unlike DocumentSetup, the session name starts as the CAD item's current name.
        request.Name = item.Name;
        request.Value = value;
        request.Key = item.Key;
        request.SetToken(item.Token);
        request.SetContentType(item.ContentType);
        request.SetBody(item.Data);
        metadata.Session = request;
        // Each options value goes into a fixed metadata slot, and BuildingModelMapper reads the
        // same slot back. For example, FontName is stored via SetAuthor and comes out as the
        // upload's Discipline.
        metadata.SetContext(item.Options.GetPrinter());
        metadata.SetFileName(item.Options.Header);
        metadata.SetGuid(item.Options.GetTitle());
        metadata.SetDiscipline(item.Options.Subtitle);
        metadata.SetRevision(item.Options.Footer);
        metadata.SetAuthor(item.Options.FontName);
        metadata.SetDescription(item.Options.GetOutputPath());
        metadata.SetIsSynced(item.Options.GetVisible());
        // MinMargin, MaxMargin and PageSize fill the three nullable vector slots, which become
        // Origin, UVec and VVec.
        metadata.SetCreatedDate(item.Options.MinMargin);
        metadata.SetUpdatedDate(item.Options.MaxMargin);
        metadata.SetApprovedDate(item.Options.PageSize);
        metadata.SetWidth(item.Options.GetScale());
        metadata.SetHeight(item.Options.GetDpi());
        uploadModel = metadata;
    }

    public string GetDrawingName()
    {
        return drawingName;
    }

    public void SetDrawingName(string name)
    {
        drawingName = name;
    }

    public FileMetadata UploadModel
    {
        get { return uploadModel; }
    }

    public void SyncDrawingId()
    {
        ArgumentGuards.ThrowIfNull(UploadModel.Session, ResourceStringLoader.LookupString(1372563969), ResourceStringLoader.LookupString(1372564976));
        // Overwrites the session name so that a name change on the CAD item after construction is
        // picked up.
        UploadModel.Session.Name = GetSource().GetCadItem().Name;
    }
}
