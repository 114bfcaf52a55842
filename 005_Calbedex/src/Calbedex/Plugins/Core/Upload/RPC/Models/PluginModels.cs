/*
 * Flat data models filled from domain objects by static factory methods and constructors, so
 * callers get plain property or field bags instead of the box, building, property-definition and
 * export objects themselves. Box data comes from a box file object, a box file record paired with
 * an access policy, or a fixed default. Building, custom-column and export-result models copy and
 * adjust single values on the way in, such as appending an extension, enforcing a minimum width or
 * turning enum values into text. The types share no state, and nothing depends on the order of
 * calls.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Calbedex.Plugins.Core.Shared;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Client.Build;
using Newtonsoft.Json;
using Calbedex.Plugins.Core.Client.Build.Models;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.CyneLin.Components.Upload;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Calbedex.Plugins.Core.Upload.Services;
using Calbedex.Plugins.Core.CyneLin.Components;
using Calbedex.Plugins.Core.Shared.Extensions;
using Calbedex.Plugins.Core.Upload;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    public class PluginWeb_BoxData
    {
        public PluginWeb_BoxData()
        {
        }

        /// <summary>
        /// Reads every value straight from the box file; a missing name becomes empty and a missing
        /// parent folder becomes -1.
        /// </summary>
        public static PluginWeb_BoxData From(BoxFile boxFile)
        {
            return new PluginWeb_BoxData
            {
                BoxName = boxFile.GetName() ?? string.Empty,
                FolderId = boxFile.ParentFolderId ?? (EntityId)(-1L),
                Path = boxFile.ParentFolderId == null || (long?)boxFile.ParentFolderId == -1 ? string.Empty : boxFile.GetPath(),
                MasterId = boxFile.GetMasterID(),
                Version = boxFile.GetVersion(),
                SelectedStatusId = boxFile.GetStatusListSelectedItem(),
                StatusCodeRequired = boxFile.GetStatusCodeRequired(),
                StatusDropdown = boxFile.GetStatusList()
            };
        }

        /// <summary>
        /// Unlike the other overload, every access is null-conditional, so null inputs still give
        /// an object. With a null boxFile, FolderId is -1 and BoxName is empty, but Path is null,
        /// because a null parent id does not equal -1.
        /// </summary>
        public static PluginWeb_BoxData From(BoxFileRecord boxFile, IAccessPolicy boxData)
        {
            // Picks the first category whose GetCurrentUserId is -988, then the property value
            // whose id matches that category's id; either may be null.
            IProjectDetails selectedStatus = boxData?.GetCategories()?.FirstOrDefault(x => (long?)x?.GetCurrentUserId() == -988);
            IProjectSummary boxPropertyDropdownValue = boxFile?.GetPropertyValues()?.FirstOrDefault(x => (long?)x?.GetCurrentUserId() == (long?)selectedStatus?.GetCurrentUserId());

            return new PluginWeb_BoxData
            {
                BoxName = boxFile?.GetName() ?? string.Empty,
                FolderId = (EntityId)(boxFile?.GetParentFolderId() ?? -1L),
                Path = boxFile?.GetParentFolderId() == -1 ? string.Empty : boxFile?.GetPath(),
                MasterId = boxFile?.GetMasterID(),
                Version = boxFile?.GetVersion(),
                SelectedStatusId = EntityId.TryParse(boxPropertyDropdownValue?.GetMetadataEntry()?.Key, out EntityId propertyId) ? propertyId : default(EntityId?),
                StatusCodeRequired = boxData?.IsEnabled() ?? false,
                StatusDropdown = BoxPropertyDropdownFactory.FromBoxDropdownValues(selectedStatus, boxPropertyDropdownValue)
            };
        }

        /// <summary>
        /// Path is null here, not the empty string the property initializer would give, and
        /// MasterId is -1 rather than null.
        /// </summary>
        public static PluginWeb_BoxData GetDefault()
        {
            return new PluginWeb_BoxData
            {
                BoxName = string.Empty,
                FolderId = (EntityId)(-1L),
                Path = null,
                MasterId = (EntityId)(-1L),
                Version = InternalTexts.Common_Draft,
                SelectedStatusId = null,
                StatusCodeRequired = false,
                StatusDropdown = null
            };
        }

        /// <summary>
        /// Only BoxName carries a DataMember attribute, marked as not required.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string BoxName { get; set; } = string.Empty;

        public EntityId? MasterId { get; set; }

        public EntityId? FolderId { get; set; } = (EntityId)(-1L);

        public string Path { get; set; } = "";

        public string Version { get; set; } = InternalTexts.Common_Draft;

        public bool StatusCodeRequired { get; set; }

        public EntityId? SelectedStatusId { get; set; }

        public BoxPropertyDropdown StatusDropdown { get; set; }
    }

    class PluginWeb_Building
    {
        public EntityId BuildingId { get; set; }
        public EntityId BuildingBaseId { get; set; }

        public string Name { get; set; }

        public string IconUrl { get; set; }

        /// <summary>
        /// Both ids are cast to EntityId from the building's base and building getters.
        /// </summary>
        public static PluginWeb_Building From(BimBuilding bimBimBuilding)
        {
            return new PluginWeb_Building
            {
                BuildingBaseId = (EntityId)bimBimBuilding.GetBuildingBaseID(),
                BuildingId = (EntityId)bimBimBuilding.GetBuildingID(),
                Name = bimBimBuilding.GetName(),
                IconUrl = !string.IsNullOrEmpty(bimBimBuilding.GetIconURL()) ? bimBimBuilding.GetIconURL() + ".png" : string.Empty
            };
        }
    }

    class PluginWeb_BuildingModel
    {
        public EntityId Id { get; set; }
        public EntityId BuildingId { get; set; }

        public string MainNativeFileGuid { get; set; }
        public string ExternalId { get; set; }

        public string FileName { get; set; }
    }

    class PluginWeb_CustomButton
    {
        public string Name;
        public string Id;
        public string Icon;
        public ButtonPlacement Placement;
        /// <summary>
        /// Buttons that never set a priority all share 100.
        /// </summary>
        public int SortPriority = 100;
    }

    class PluginWeb_CustomColumn
    {
        public string Name { get; set; }

        public string MatchName { get; set; }

        public bool IsVisible { get; set; } = true;

        public PropertyDataType ValueType { get; set; }
        public int ColumnWidth { get; set; }

        public List<ViewKind> Types { get; set; }

        public EntityId PropertyDefinitionMasterId { get; set; }

        public int SortPriority { get; set; }

        public bool AllowColumnSort { get; set; }

        public bool IsOptional { get; set; }

        public string CannotEditColumnReason { get; set; } = string.Empty;

        /// <summary>
        /// Lower bound for ColumnWidth in PluginColumnFromBoxProperty.
        /// </summary>
        [Const]
        const int MinimumColumnWidth = 20;

        /// <summary>
        /// Columns built here are always visible, whatever the property says.
        /// </summary>
        public static PluginWeb_CustomColumn PluginColumnFromBoxProperty(BoxPropertyDefinition property)
        {
            return new PluginWeb_CustomColumn
            {
                ColumnWidth = Math.Max((int)property.GetColumnWidth(), MinimumColumnWidth),
                ValueType = property.GetPropertyDefinitionValueType(),
                Name = property.GetName(),
                Types = property.GetTypes(),
                PropertyDefinitionMasterId = property.GetPropertyDefinitionMasterId(),
                MatchName = string.Format("<{0}>", property.GetPropertyDefinitionMasterId()),
                IsVisible = true,
                SortPriority = property.GetSortPriority(),
                AllowColumnSort = property.GetAllowColumnSort(),
                IsOptional = property.GetIsOptional(),
                CannotEditColumnReason = property.GetCannotEditColumnReason()
            };
        }
    }

    class PluginWeb_ErrorOverlayParams
    {
        /// <summary>
        /// The transparency flag defaults to false, so callers passing only title and body get the
        /// plain overlay.
        /// </summary>
        public PluginWeb_ErrorOverlayParams(string title, string body, bool isTransparencyOverlay = false)
        {
            Title = title;
            Body = body;
            IsTransparencyOverlay = isTransparencyOverlay;
        }

        public string Title;
        public string Body;
        public bool IsTransparencyOverlay = false;
    }

    class PluginWeb_ExportResult
    {
        /// <summary>
        /// Copies the export response field by field; the progress object is always created, even
        /// when the response has none.
        /// </summary>
        public PluginWeb_ExportResult(ExportResponse result)
        {
            Status = result.status;
            // A null message becomes an empty string rather than null.
            Message = result.message?.GetEnumText() ?? String.Empty;
            FileID = result.fileID;
            ProcessingFile = result.processingFile;
            ValidationErrors = result.validationErrors;
            ProcessingProgressInfo = new PluginWeb_ProcessingProgressInfo()
            {
                Text = result.processingProgressInfo?.Source?.GetEnumText() ?? string.Empty,
                Percent = result.processingProgressInfo?.Index
            };
        }

        public ExportStatus Status;
        public string Message;
        public string WarningsRooms;
        public string FileID;
        public bool ProcessingFile;
        public Dictionary<string, string> ValidationErrors = null;
        public PluginWeb_ProcessingProgressInfo ProcessingProgressInfo = null;
    }
}
