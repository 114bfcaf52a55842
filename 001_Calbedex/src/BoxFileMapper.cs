/// <summary>
/// Maps a CadFile and its upload and box records onto a PluginWeb_File. GetFile builds the base
/// record from the CAD file, deriving the file name and a Rooms preview option from the file's
/// tags. SetBoxFile then overlays the box properties, name and data, and SetFile overlays the
/// upload details. SetBoxFile reads the FileName set by GetFile to keep its extension, so it
/// expects a record that GetFile has already filled.
/// </summary>
internal sealed class BoxFileMapper : FileRepository<CadFile, FileUploadModel> {
    public override Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File GetFile(CadFile file) {
        Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File result = new Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File();
        result.NativeCadName = file.tew;
        result.Title = file.Name;
        result.FileName = GetFileName(file.tew);
        result.NativeFileGuid = file.Guid;
        result.FileAssetType = DocumentKind.Model;
        // The flag is true when the file has any tags, and the number carries the tag count; for
        // example, three tags give (true, 3).
        result.RoomsExport = new Calbedex.Plugins.Core.RPC.Models.KeyValueBooleanNumber(file.GetTags().Count > 0, file.GetTags().Count);
        result.PreviewSelections = GetPreviewSelections(file);
        return result;
    }
    public override void SetBoxFile(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File file, Calbedex.Plugins.Core.RPC.CAD_BoxFile boxFile) {
        System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property> properties = null;
        if (boxFile != null && boxFile.Properties != null) {
            properties = PluginPropertyMapper.ToPluginProperties(boxFile.Properties);
        }
        if (properties == null) {
            properties = new System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property>();
        }
        file.Properties = properties;
        // A box name replaces the file name but keeps the current name's extension; with no box or
        // an empty box name, the name stays as it is.
        file.FileName = !string.IsNullOrEmpty(boxFile?.ExistingBoxName) ? GetBoxFileName(boxFile.ExistingBoxName, file.FileName) : file.FileName;
        // A missing box still yields an empty BoxData object rather than null.
        file.BoxData = boxFile != null ? Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_BoxData.From(boxFile) : new Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_BoxData();
    }
    public override void SetFile(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File file, FileUploadModel upload) {
        file.BuildingModelExternalId = upload.GetPath();
        file.BuildingModelId = upload.GetLevel();
        // The creation time is shown in local time and formatted with a resolved pattern.
        System.DateTime lastUpload = upload.GetCreatedAt().ToLocalTime();
        file.LastUpload = lastUpload.ToString(StringResolver.Resolve(539558100));
        // Admin projects keep the title set by GetFile, while ExistingBimTitle always gets the
        // upload title.
        if (!SessionManager.IsAdminProject()) {
            file.Title = upload.Title;
        }
        file.ExistingBimTitle = upload.Title;
    }
    private static string GetFileName(string nativeName) {
        return AppendExtension(AppUtilities.SanitizeFileName(nativeName), nativeName);
    }
    private static string GetBoxFileName(string boxName, string currentFileName) {
        return AppendExtension(AppUtilities.SanitizeFileName(boxName), currentFileName);
    }
    /// <summary>
    /// Takes the extension from source and adds it unless name already ends with it; for example,
    /// "tower" with source "a.ifc" gives "tower.ifc". A source without an extension adds nothing,
    /// and a null left after suffix stripping is returned as null.
    /// </summary>
    private static string AppendExtension(string name, string source) {
        string extension = System.IO.Path.GetExtension(source);
        name = AppUtilities.StripKnownSuffix(name);
        if (name != null) {
            if (!name.EndsWith(extension)) {
                name += extension;
            }
        }
        return name;
    }
    private System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_PreviewSelection> GetPreviewSelections(CadFile file) {
        System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_PreviewSelection> selections = new System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_PreviewSelection>();
        // Adds one enabled and preselected Rooms choice only when the file has tags; otherwise the
        // list stays empty.
        if (CollectionHelpers.HasItems<PluginOptions>(file.GetTags())) {
            Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_PreviewSelection selection = new Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_PreviewSelection();
            selection.Id = ExportKind.Rooms;
            selection.IsEnabled = true;
            selection.DisplayText = Localizer.Translate(StringResolver.Resolve(539557949));
            selection.Selected = true;
            selections.Add(selection);
        }
        return selections;
    }
}
