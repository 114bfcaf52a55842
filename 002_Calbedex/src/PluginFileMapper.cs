using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;

/// <summary>
/// Changes to the <see cref="PluginWeb_File"/> DTO.
/// </summary>
internal sealed class PluginFileMapper : FileAdapter<CadFileSource, BimModelInfo>
{
    /// <summary>
    /// Init an instance of a <see cref="PluginWeb_File"/>. 
    /// </summary>
    /// <returns>
    /// A PluginWeb DTO.
    /// </returns>
    public override PluginWeb_File ReadFile(CadFileSource file)
    {
        // Title starts empty so WriteFile can fill it later; the kind is always IFC here.
        var pluginWebFile = new PluginWeb_File { Title = string.Empty };
        // The sanitized name gets the "ifc" rule applied, while NativeCadName keeps the raw full
        // name.
        pluginWebFile.FileName = AdjustFilenameToValid(file.FullFileName);
        pluginWebFile.NativeCadName = file.FullFileName;
        pluginWebFile.FileAssetType = DocumentKind.IFC;
        pluginWebFile.NativeFileGuid = ExportIdHelper.ConvertGuidString(file.GetUniqueId());

        return pluginWebFile;
    }

    /// <summary>
    /// Updates the passed DTO with local values.
    /// </summary>
    /// <param name="dtoFile">
    /// An instance of a PluginWeb DTO.
    /// </param>
    /// <param name="serverFile">
    /// A matching server side instance of a <see cref="CAD_BoxFile"/> DTO.
    /// </param>
    public override void ConvertFile(PluginWeb_File dtoFile, CAD_BoxFile serverFile)
    {
        // A null server file or null properties gives an empty list.
        dtoFile.Properties = serverFile?.Properties != null ? Utils.ToList(serverFile.Properties) ?? new List<PluginWeb_Property>() : new List<PluginWeb_Property>();
        // A non-empty server name replaces the local file name.
        dtoFile.FileName = !string.IsNullOrEmpty(serverFile?.ExistingBoxName) ? serverFile.ExistingBoxName : dtoFile.FileName;

        dtoFile.BoxData = serverFile != null ? PluginWeb_BoxData.From(serverFile) : new PluginWeb_BoxData();
    }

    /// <summary>
    /// Updates the passed DTO with local values.
    /// </summary>
    /// <param name="dtoFile">
    /// An instance of a PluginWeb DTO.
    /// </param>
    /// <param name="buildingModel">
    /// Identifiers of the uploaded building model.
    /// </param>
    public override void WriteFile(PluginWeb_File dtoFile, BimModelInfo buildingModel)
    {
        dtoFile.BuildingModelExternalId = buildingModel.GetExternalId();
        dtoFile.BuildingModelId = buildingModel.GetId();
        // The export time is shown in local time, e.g. "2024-03-05 14:07" format.
        dtoFile.LastUpload = buildingModel.GetExportTime().ToLocalTime().ToString("yyyy-MM-dd HH:mm");

        // While the selection is locked the user's title is kept; ExistingBimTitle is always
        // updated.
        if (!PluginSession.IsSelectionLocked())
        {
            dtoFile.Title = buildingModel.Title;
        }

        dtoFile.ExistingBimTitle = buildingModel.Title;
    }

    internal void SetIfcConfiguration(PluginWeb_File dtoFile, ExportConfig ifcConfigResult)
    {
        // An empty config name is stored as null.
        dtoFile.IFCConfiguration = string.IsNullOrEmpty(ifcConfigResult.GetConfigName())
            ? null
            : ifcConfigResult.GetConfigName();
    }

    private string AdjustFilenameToValid(string filename)
    {
        filename = FilenameIllegalLetters.Sanitize(filename);
        return FileNameRules.Apply(filename, "ifc");
    }
}
