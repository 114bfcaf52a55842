using System;
using Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping;
using Calbedex.Plugins.Core.Upload.RPC.Models;

// Maps plugin file selections and existing records into dialog file models
internal sealed class UploadFileMapper : FileUploadMapper<ProjectInfo, RecordSummary>
{
    public override PluginWeb_File CreateFile(ProjectInfo selection)
    {
        var lPluginWeb_File = new PluginWeb_File
        {
            // Ensures cad file name has required file extension
            NativeCadName = AppendExtension(selection.Name),
            // Sets title equal to the plugin file selection name
            Title = selection.Name,
            // Normalizes file name and guarantees required file extension
            FileName = NormalizeFileName(selection.Name),
            // Copies native file guid and source model link from plugin file selection model
            NativeFileGuid = selection.Guid,
            SourceModelGuid = selection.Reference,
        };
        // Creates a new drawing guid
        lPluginWeb_File.DrawingExternalId = Guid.NewGuid().ToString();
        // An empty parent guid marks the file as top level until a parent is assigned.
        lPluginWeb_File.ParentGuid = string.Empty;
        // A selection whose GetItems() returns null is typed as a view; any non-null
        // result, even an empty one, is typed as a drawing.
        lPluginWeb_File.FileAssetType = selection.GetItems() == null ? ModelType.View : ModelType.Drawing;
        lPluginWeb_File.SheetNumber = selection.Category;
        lPluginWeb_File.PreviewSelections = new System.Collections.Generic.List<PluginWeb_PreviewSelection>();
        return lPluginWeb_File;
    }

    public override void ApplyMetadata(PluginWeb_File file, RecordSummary summary)
    {
        // Marks cad file as mapped to existing storage model
        file.FileMappingState = FileMappingState.MappedToExisting;
        // Updates title and model identity from the existing record
        file.DrawingExternalId = summary.GetSecondaryCode();
        file.BuildingModelExternalId = summary.GetTitle();
        // The record length is cast to the identifier type; the model id comes from GetLength(),
        // not from a dedicated id accessor.
        file.BuildingModelId = (Identifier2)summary.GetLength();
        // The creation time is converted to local time and formatted with the general short
        // pattern of the current culture, so the text depends on the machine's settings.
        file.LastUpload = summary.GetCreatedAt().ToLocalTime().ToString("g");
        file.ExistingBimTitle = summary.GetDescription();
    }

    public override void ApplySource(PluginWeb_File file, ICalbedexUser user, IHostServices host, Identifier2? parentId = null)
    {
        ApplyItemMetadata(file, user, host);
    }

    private string NormalizeFileName(string fileName)
    {
        // Sanitizing runs before the extension check, so the extension can't be stripped or
        // altered after it is added.
        fileName = AppUtilities.SanitizeFileName(fileName);
        fileName = AppendExtension(fileName);
        return fileName;
    }

    private string AppendExtension(string nativeCadName)
    {
        // A null name is returned unchanged. The check is case-sensitive, so "model.BIMX" becomes
        // "model.BIMX.bimx".
        if (nativeCadName != null && !nativeCadName.EndsWith(".bimx"))
        {
            nativeCadName += ".bimx";
        }
        return nativeCadName;
    }
}
