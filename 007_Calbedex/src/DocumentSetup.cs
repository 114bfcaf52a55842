/// <summary>
/// Item record that builds an UploadPackage draft on construction. The draft's request copies the
/// token, content type and body from the source's CAD item, takes the caller's value, and uses the
/// context's name as key. Its Name starts null until SyncDrawingId copies in the CAD item's name.
/// </summary>
internal sealed class DocumentSetup : ItemRecord
{
    private readonly UploadPackage draft;

    public DocumentSetup(IfcUploadContext context, DataRecord record, string value)
        : base(context, record)
    {
        var package = new UploadPackage();
        var request = new RequestData();
        request.Name = null;
        request.Value = value;
        request.Key = context.GetName();
        request.SetToken(GetSource().GetCadItem().Token);
        request.SetContentType(GetSource().GetCadItem().ContentType);
        request.SetBody(GetSource().GetCadItem().Data);
        package.Request = request;
        package.SetCategory(GetSource().GetCadItem().Category);
        package.SetVersion(GetSource().GetCadItem().Version);
        package.SetOriginalVersion(GetSource().GetCadItem().Version);
        draft = package;
    }

    public UploadPackage ModelDraft
    {
        get { return draft; }
    }

    public void SyncDrawingId()
    {
        // Fails if the draft's request has been set to null. The constructor assigns one, so
        // normally this passes.
        ArgumentGuards.ThrowIfNull(ModelDraft.Request, ResourceStringLoader.LookupString(1372563969), ResourceStringLoader.LookupString(1372565169));
        ModelDraft.Request.Name = GetSource().GetCadItem().Name;
    }
}
