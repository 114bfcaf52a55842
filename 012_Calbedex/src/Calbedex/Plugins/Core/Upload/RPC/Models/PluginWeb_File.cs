/*
 * Holds one CAD file's upload data (identifiers, building link, box data, properties and mapping
 * state) and implements ICadFileInfo. Helper methods look up a property by its definition master
 * id and classify the asset type as drawing or model.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping;
using KeyValueBooleanNumber = Calbedex.Plugins.Core.Client.Shared.Models.KeyValueBooleanNumber;

namespace Calbedex.Plugins.Core.Upload.RPC.Models;

public class PluginWeb_File : ICadFileInfo
{
    public string NativeCadName { get; set; }
    public string ExistingBimTitle { get; set; } = string.Empty;
    public string Title { get; set; }
    public string FileName { get; set; }
    public string SourceModelGuid { get; set; }
    public string NativeFileGuid { get; set; }
    public string DrawingExternalId { get; set; }
    public EntityId BuildingModelId { get; set; }
    public string BuildingModelExternalId { get; set; }
    public string ParentGuid { get; set; }
    public PluginWeb_BoxData BoxData { get; set; }
    public List<PluginWeb_Property> Properties { get; set; } = new List<PluginWeb_Property>();
    public KeyValueBooleanNumber RoomsExport { get; set; }
    public ContentKind FileAssetType { get; set; }
    public string SheetNumber { get; set; }
    public string LastUpload { get; set; }
    public string IFCConfiguration { get; set; }
    public List<PluginWeb_PreviewSelection> PreviewSelections  { get; set; }
    public FileMappingState FileMappingState { get; set; }

    /// <summary>
    /// Returns the first property whose PropertyDefinitionMasterID equals the given id, or null
    /// when none matches. Properties starts as an empty list.
    /// </summary>
    public PluginWeb_Property GetPropertyIfExists(EntityId propertyMasterId)
    {
        return Properties.Find(e => e.PropertyDefinitionMasterID == propertyMasterId);
    }

    /// <summary>
    /// Both Drawing and View kinds count as drawings.
    /// </summary>
    public bool IsDrawing()
    {
        if (FileAssetType == ContentKind.Drawing || FileAssetType == ContentKind.View)
        {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Both Model and Ifc kinds count as models. A kind in neither pair makes IsDrawing and IsModel
    /// both false.
    /// </summary>
    public bool IsModel()
    {
        if (FileAssetType == ContentKind.Model || FileAssetType == ContentKind.Ifc)
        {
            return true;
        }

        return false;
    }
}
