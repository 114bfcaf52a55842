/*
 * Shows, for drawing and view files, the level (name and elevation) of the project component
 * linked to each file. ApplyToFiles reads elevated layers and markers from the scene data, finds
 * each file's component and gives a level to components that lack one before filling the property.
 * FindClosestLevel chooses a level by marker label or nearest elevation. TrySetValue turns a
 * component GUID into the display text; an empty value or the UnassignedValue sentinel clears it.
 * OnPropertyApplied reacts when the handler with definition -997 is applied: it derives a view
 * GUID and passes it on through TryApplyValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// Class DrawingPropertyProvider.
/// </summary>
internal sealed partial class DrawingPropertyProvider : FileUploadHandler
{
    /// <summary>
    /// A random GUID is made once per process, so it is unlikely to match a real component GUID.
    /// OnPropertyApplied sends it to mean "no view", and TrySetValue clears the property when it
    /// sees it.
    /// </summary>
    private static readonly string UnassignedValue = Guid.NewGuid().ToString();

    /// <summary>
    /// The localized texts are resolved once in the constructor and reused for every file.
    /// </summary>
    private readonly string label;
    private readonly string decMatchHoverText;
    private readonly string noDisciplineText;

    public DrawingPropertyProvider()
    {
        label = Localizer.Translate(StringResolver.Resolve(539573284));
        decMatchHoverText = Localizer.Translate(StringResolver.Resolve(539611735));
        noDisciplineText = Localizer.Translate(StringResolver.Resolve(539573266));
    }

    /// <summary>
    /// Get label for panel.
    /// </summary>
    /// <value>The label.</value>
    public override string PanelLabel => label;

    public override EntityId PropertyDefinition => (EntityId)(-995L);

    /// <summary>
    /// Valid formats for asset types.
    /// </summary>
    public override List<DocumentKind> AllowedAssetTypes => new List<DocumentKind>
    {
        DocumentKind.Drawing,
        DocumentKind.View
    };

    public override int Priority => 125;

    public override int Category => 11;

    public override bool IsMultiValued => true;

    /// <summary>
    /// Type of property.
    /// </summary>
    /// <value>The type of the property.</value>
    public override PropertyTypeEnum PropertyType => PropertyTypeEnum.Text;

    public override string GetHelpText => Localizer.Translate(StringResolver.Resolve(539573364));

    /// <summary>
    /// Get property info.
    /// </summary>
    /// <returns>Property info.</returns>
    public override PluginWeb_Property CreateProperty()
    {
        var p = new PluginWeb_Property
        {
            PropertyName = PanelLabel,
            RequiredForAssetTypes = AssetTypeExtensions.ToAssetTypes(AllowedAssetTypes),
            PropertyDefinitionMasterID = PropertyDefinition,
            PropertyType = PropertyType,
            TextValue = null,
            DropdownValue = null,
            AdditionalText = null
        };

        return p;
    }

    public override bool IsEditableFor(UploadCoordinator currentData, PluginWeb_File file, out string reason)
    {
        reason = string.Empty;

        return false;
    }

    public override bool IsRequiredIn(List<PluginWeb_Folder> folders, PluginWeb_File file)
    {
        return false;
    }

    /// <summary>
    /// Check if DEC matching is enabled on the CAD-lead-level project.
    /// </summary>
    /// <param name="currentData">The plugin upload data.</param>
    /// <returns>True is DEC matching is enabled for this plugin.</returns>
    public override bool IsPluginDecMatchingEnabled(UploadCoordinator currentData)
    {
        return true;
    }

    /// <summary>
    /// Declares ActiveViewPropertyId as the single custom property id of this handler.
    /// </summary>
    public override List<CustomPropertyId> GetCustomPropertyIds()
    {
        return new List<CustomPropertyId>() { CustomPropertyId.ActiveViewPropertyId };
    }

    /// <summary>
    /// Only the handler whose definition is -997 triggers this, and only for files that are not
    /// models.
    /// </summary>
    protected override void OnPropertyApplied(UploadCoordinator currentData, FileUploadHandler plugin, PluginWeb_File file, object propertyValue)
    {
        if ((long)plugin.PropertyDefinition != -997L || file.IsModel())
        {
            return;
        }

        string viewGuid = string.Empty;

        // Files that match the default program receive the sentinel, which clears the property.
        if (CadProgramProperty.MatchesDefaultProgram(file))
        {
            viewGuid = UnassignedValue;
        }
        else
        {
            var entryId = CadProgramProperty.GetEntryId(file);
            // If the document or its entries are missing, or no entry matches entryId, viewGuid
            // stays empty. Otherwise the entry's Description is passed on as the GUID.
            var nativeViewItem = currentData.GetNativeCadFiles().GetDocument(file.NativeFileGuid)?.GetEntries()?.Find(x => x.Guid == entryId);

            if (nativeViewItem != null)
            {
                viewGuid = nativeViewItem.Description ?? string.Empty;
            }
        }

        string error = string.Empty;

        // A failure is only logged as a warning, together with the error text.
        if (!TryApplyValue(currentData, file, (object)viewGuid, ref error))
        {
            Logger.LogWarning(StringResolver.Resolve(539571113) + error, null);
        }
    }

    public override void ApplyToFiles(UploadCoordinator currentData, List<PluginWeb_File> files)
    {
        // Both lists start empty, so missing scene data simply gives no candidates to AssignLevel.
        var levels = new List<ProjectSheetInfo>();
        var markers = new List<ValuePair>();

        // Scene data is fetched once per call, for the project's document id and revision.
        var sceneData = currentData.GetUiState().GetLevelExporter().GetSceneData(currentData.GetProjectContext().Settings.DocumentId, new int?(currentData.GetProjectContext().Settings.Revision));

        if (sceneData?.GetLayers() != null)
        {
            // Only layers with an elevation are kept, because FindClosestLevel reads
            // Elevation.Value from every level it is given.
            levels = sceneData.GetLayers().Where(x => x.Elevation.HasValue).ToList();
        }

        if (sceneData?.GetMarkers() != null)
        {
            markers = sceneData.GetMarkers();
        }

        var components = currentData.GetProjectContext().Components;

        foreach (var file in files)
        {
            ComponentModel2 component = null;
            var document = currentData.GetNativeCadFiles().GetDocument(file.NativeFileGuid);
            // Each file needs a document to be resolved before its component can be looked up.
            ArgumentGuard.RequireNotNull(document, StringResolver.Resolve(539571149), string.Empty);

            switch (file.FileAssetType)
            {
                case DocumentKind.Drawing:
                    // For drawings, the file's component is the one whose Guid equals the resolved
                    // level code. Each other entry whose Description names a component with no
                    // level also gets one assigned.
                    var levelCode = LevelDataMapper.ResolveLevelCode(document, file);
                    component = components.Find(x => x.Guid == levelCode);

                    foreach (var entry in document.GetEntries())
                    {
                        // The entry matching levelCode is skipped here because that component is
                        // handled after the switch.
                        if (entry.Description == levelCode)
                        {
                            continue;
                        }

                        var linkedComponent = components.Find(x => x.Guid == entry.Description);

                        if (linkedComponent != null && linkedComponent.Level == null)
                        {
                            AssignLevel(currentData, linkedComponent, levels, markers, file);
                        }
                    }

                    break;
                case DocumentKind.View:
                    // For views, the component is the first one whose LinkedGuids contains the
                    // document's Guid; null components and null lists are passed over.
                    component = components.Find(x => x?.LinkedGuids?.Exists(g => g == document.Guid) == true);

                    break;
                // Model and IFC files skip the rest of the loop body, so their property is left
                // untouched.
                case DocumentKind.Model:
                    continue;
                case DocumentKind.IFC:
                    continue;
            }

            // If no component matches, the property keeps whatever it held before.
            if (component != null)
            {
                if (component.Level == null)
                {
                    AssignLevel(currentData, component, levels, markers, file);
                }

                var property = FindPropertyFor(file);

                if (property != null)
                {
                    // The hover text is only added, never cleared, so an earlier AdditionalText
                    // survives when the check fails.
                    if (component.ExistsInBim360())
                    {
                        property.AdditionalText = decMatchHoverText;
                    }

                    // A component with an empty level shows the no-discipline text; otherwise the
                    // text is built from the level's name and elevation.
                    property.TextValue = component.IsLevelEmpty() ? noDisciplineText : DropdownExtensions.FormatLabel(component.Level.Name, component.Level.Elevation.Value);
                }
            }
        }
    }

    /// <summary>
    /// First pass: keeps the label of the marker closest to the component's elevation, counting
    /// only markers less than 0.01 away. Second pass: a level whose description equals that label
    /// wins at once; otherwise the nearest level less than 0.2 away wins. Example with no marker,
    /// component at 3.0 and levels at 2.9 and 3.15: 2.9 is 0.1 away and narrows the tolerance to
    /// 0.1, so 3.15 (0.15 away) loses. Null means no level qualified.
    /// </summary>
    private ProjectSheetInfo FindClosestLevel(ComponentModel2 component, List<ProjectSheetInfo> levels, List<ValuePair> markers)
    {
        string markerLabel = string.Empty;
        double markerTolerance = 0.01;

        foreach (var marker in markers)
        {
            if (Math.Abs(marker.GetAmount() - component.GetElevation()) < markerTolerance)
            {
                markerTolerance = Math.Abs(marker.GetAmount() - component.GetElevation());
                markerLabel = marker.GetLabel();
            }
        }

        double levelTolerance = 0.2;
        double elevation = component.GetElevation();
        ProjectSheetInfo closestLevel = null;

        foreach (var level in levels)
        {
            if (markerLabel == level.GetDescription())
            {
                closestLevel = level;
                break;
            }

            if (Math.Abs(level.Elevation.Value - elevation) < levelTolerance)
            {
                levelTolerance = Math.Abs(level.Elevation.Value - elevation);
                closestLevel = level;
            }
        }

        return closestLevel;
    }

    protected override bool TrySetValue(UploadCoordinator currentData, PluginWeb_File nativeCADFile, PluginWeb_Property property, object propertyValue, ref string result)
    {
        var newValue = Convert.ToString(propertyValue);
        // The subtle-font flag is reset on every call and set again only for the no-level case.
        property.IsFontSubtle = false;

        // Empty or sentinel values clear the text and the hover text, and count as success.
        if (string.IsNullOrEmpty(newValue) || newValue == UnassignedValue)
        {
            property.TextValue = string.Empty;
            property.AdditionalText = null;

            return true;
        }

        // The value must be a component GUID; an unknown one fails with a message that ends with
        // the value.
        var component = currentData.GetProjectContext().Components.Find(x => x.Guid == newValue);

        if (component == null)
        {
            result = StringResolver.Resolve(539570960) + newValue;

            return false;
        }

        property.AdditionalText = null;

        if (component.IsLevelEmpty())
        {
            property.TextValue = noDisciplineText;
            property.IsFontSubtle = true;

            return true;
        }

        // Here a missing elevation formats as 0 instead of being read directly.
        property.TextValue = DropdownExtensions.FormatLabel(component.Level.Name, component.Level.Elevation.GetValueOrDefault());

        if (component.ExistsInBim360())
        {
            property.AdditionalText = decMatchHoverText;
        }

        return true;
    }

    /// <summary>
    /// Returns the shown level text, or an empty string when the file has no property.
    /// </summary>
    public override string GetDisciplineValueForPopUp(PluginWeb_File webFile)
    {
        var titleProperty = FindPropertyFor(webFile);

        if (titleProperty != null)
        {
            return titleProperty.TextValue;
        }

        return string.Empty;
    }

    /// <summary>
    /// No checks are made; every batch passes.
    /// </summary>
    public override bool ValidateFiles(UploadCoordinator currentData, List<PluginWeb_File> webFiles)
    {
        return true;
    }
}
