/*
 * Describes one CAD file entry as a mutable set of get/set properties behind ICadFile. The
 * constructor starts the property list empty rather than null. GetPropertyIfExists searches that
 * list by property master id. IsDrawing and IsModel sort the file's asset type into two groups:
 * drawing or view, and model or IFC.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models;

using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;

public class PluginWeb_File : ICadFile
{
    /// <summary>
    /// This is the only string field with an initial value, so ExistingBimTitle reads as empty
    /// rather than null on a new instance.
    /// </summary>
    private string existingBimTitle = string.Empty;
    private string? title;
    private string? fileName;
    private string? sourceModelGuid;
    private string? nativeFileGuid;
    private string? nativeCadName;
    private string? drawingExternalId;
    private Identifier2 buildingModelId;
    private string? buildingModelExternalId;
    private string? parentGuid;
    private PluginWeb_BoxData? boxData;
    /// <summary>
    /// Assigned in the constructor, so lookups on a freshly built instance search an empty list
    /// instead of failing.
    /// </summary>
    private List<PluginWeb_Property> properties;
    private KeyValueBooleanNumber? roomsExport;
    private ModelType fileAssetType;
    private string? sheetNumber;
    private string? lastUpload;
    private string? ifcConfiguration;
    private List<PluginWeb_PreviewSelection>? previewSelections;
    private FileMappingState? fileMappingState;

    public string? NativeCadName
    {
        get { return this.nativeCadName; }
        set { this.nativeCadName = value; }
    }

    public string? ExistingBimTitle
    {
        get { return this.existingBimTitle; }
        set { this.existingBimTitle = value; }
    }

    public string? Title
    {
        get { return this.title; }
        set { this.title = value; }
    }

    public string? FileName
    {
        get { return this.fileName; }
        set { this.fileName = value; }
    }

    public string? SourceModelGuid
    {
        get { return this.sourceModelGuid; }
        set { this.sourceModelGuid = value; }
    }

    public string? NativeFileGuid
    {
        get { return this.nativeFileGuid; }
        set { this.nativeFileGuid = value; }
    }

    public string? DrawingExternalId
    {
        get { return this.drawingExternalId; }
        set { this.drawingExternalId = value; }
    }

    public Identifier2 BuildingModelId
    {
        get { return this.buildingModelId; }
        set { this.buildingModelId = value; }
    }

    public string? BuildingModelExternalId
    {
        get { return this.buildingModelExternalId; }
        set { this.buildingModelExternalId = value; }
    }

    public string? ParentGuid
    {
        get { return this.parentGuid; }
        set { this.parentGuid = value; }
    }

    public PluginWeb_BoxData? BoxData
    {
        get { return this.boxData; }
        set { this.boxData = value; }
    }

    public List<PluginWeb_Property> Properties
    {
        get { return this.properties; }
        set { this.properties = value; }
    }

    public KeyValueBooleanNumber? RoomsExport
    {
        get { return this.roomsExport; }
        set { this.roomsExport = value; }
    }

    public ModelType FileAssetType
    {
        get { return this.fileAssetType; }
        set { this.fileAssetType = value; }
    }

    public string? SheetNumber
    {
        get { return this.sheetNumber; }
        set { this.sheetNumber = value; }
    }

    public string? LastUpload
    {
        get { return this.lastUpload; }
        set { this.lastUpload = value; }
    }

    public string? IFCConfiguration
    {
        get { return this.ifcConfiguration; }
        set { this.ifcConfiguration = value; }
    }

    public List<PluginWeb_PreviewSelection>? PreviewSelections
    {
        get { return this.previewSelections; }
        set { this.previewSelections = value; }
    }

    public FileMappingState? FileMappingState
    {
        get { return this.fileMappingState; }
        set { this.fileMappingState = value; }
    }

    public PluginWeb_File()
    {
        this.properties = new List<PluginWeb_Property>();
    }

    /// <summary>
    /// Returns the first property whose master id matches, or null when none does. The scan is
    /// linear over Properties, so when ids repeat, the earliest entry wins.
    /// </summary>
    public PluginWeb_Property? GetPropertyIfExists(Identifier2 propertyMasterId)
    {
        // Both ids are cast to long, so the match compares numeric values rather than relying on
        // Identifier2's own equality.
        return this.Properties.Find(e => (long)e.PropertyDefinitionMasterID == (long)propertyMasterId);
    }

    /// <summary>
    /// Returns true for Drawing and for View. For example, a file with FileAssetType View counts as
    /// a drawing.
    /// </summary>
    public bool IsDrawing()
    {
        if (this.FileAssetType == ModelType.Drawing)
        {
            return true;
        }

        // Any asset type other than Drawing or View falls through to false here.
        return this.FileAssetType == ModelType.View;
    }

    /// <summary>
    /// Returns true for Model and for IFC. A value outside these two, including Drawing or View,
    /// gives false, so no asset type is both a drawing and a model.
    /// </summary>
    public bool IsModel()
    {
        if (this.FileAssetType == ModelType.Model)
        {
            return true;
        }

        return this.FileAssetType == ModelType.IFC;
    }
}
