/// <summary>
/// Builds a report entry for an upload from either export settings or a building model, mapping
/// each source onto the same slots: path, level, title, created-at, category, subtitle, prefix,
/// description and suffix. The file name fills both Title and the suffix. The settings factory
/// first requires a non-null layout, then reads five of those values from it. The building-model
/// factory does not check its argument. Surroundings is copied only in the settings factory, so
/// building-model entries keep the default false. Description is stored in a private field behind a
/// plain get and set pair.
/// </summary>
internal sealed class FileUploadModel : ReportEntryBase
{
    private string _description;

    public static FileUploadModel Create(ViewExportSettings settings)
    {
        ArgumentGuard.RequireNotNull(settings.GetLayout(), StringResolver.Resolve(539573026), StringResolver.Resolve(539573009));
        FileUploadModel model = new FileUploadModel();
        model.SetPath(settings.GetNote());
        model.SetLevel(settings.GetNumber());
        model.Title = settings.FileName;
        model.SetCreatedAt(settings.GetLayout().GetCreatedAt());
        model.SetCategory(settings.GetLayout().GetNote());
        model.SetSubtitle(settings.GetLayout().GetAuthor());
        model.SetPrefix(settings.GetLayout().GetTitle());
        model.SetDescription(settings.GetLayout().GetVersion());
        model.Surroundings = settings.Surroundings;
        model.SetSuffix(settings.FileName);
        return model;
    }

    public static FileUploadModel Create(PluginWebBuildingModel buildingModel)
    {
        FileUploadModel model = new FileUploadModel();
        model.SetPath(buildingModel.GetModelExternalId());
        model.SetLevel(buildingModel.GetNumber());
        model.Title = buildingModel.FileName;
        model.SetCreatedAt(buildingModel.GetTimestamp());
        model.SetCategory(buildingModel.GetPackagePath());
        model.SetSubtitle(buildingModel.GetGeometrySelection());
        model.SetPrefix(buildingModel.GetFileExternalId());
        model.SetDescription(buildingModel.GetBoundingVolume());
        model.SetSuffix(buildingModel.FileName);
        // Name format index is derived from the building model geometry selection; the export-settings path
        // never sets it.
        model.NameFormatIndex = UploadManifest.ParseItemLimit(buildingModel.GetGeometrySelection());
        return model;
    }

    public string GetDescription()
    {
        return _description;
    }

    public void SetDescription(string value)
    {
        _description = value;
    }

    public bool Surroundings { get; set; }
}
