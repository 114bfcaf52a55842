/*
 * Supplies upload-dialog plumbing. TreeCustomizer defines a left-menu button whose id and icon
 * come from resource strings. EmptyTreeBehavior has no items and cannot display. FileMapper turns
 * a source file into a web file record whose names always carry a fixed resource suffix, then
 * overwrites its identifiers with upload details when the file maps to an existing upload.
 */
#region Namespaces

using System;
using System.Collections.Generic;

using Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping;
using Calbedex.Plugins.Core.Upload.RPC.Models;

#endregion

internal sealed class TreeCustomizer : ICustomButtonProvider
{
    /// <summary>
    /// Hands the id list to the context as given; nothing is filtered here.
    /// </summary>
    public void ApplyButtonRules(ButtonContext context, List<string> ids)
    {
        context.pcm(ids);
    }

    public PluginWeb_CustomButton GetCustomButton()
    {
        // Built anew on each call, so the name is localized at call time; LeftMenu placement with
        // SortPriority 10 positions the button.
        var s = new PluginWeb_CustomButton
        {
            Id = ResourceStrings.pjw(-833998284),
            Icon = ResourceStrings.pjw(-834001895),
            Name = MessageCatalog.jae.Localize(),
            Placement = ButtonPlacement.LeftMenu,
            SortPriority = 10
        };

        return s;
    }
}

internal sealed class EmptyTreeBehavior : TreeBehaviorBase
{
    public sealed override string GetDisplayName()
    {
        return ResourceStrings.pjw(-833916809);
    }

    public sealed override IReadOnlyList<string> GetEmptyItems()
    {
        // A new empty list on each call, so callers share no state through it.
        return new List<string>();
    }

    public sealed override ISemanticVersion ApplyDefaults()
    {
        // ApplyDefaults and ApplyOverrides both return this instance unchanged, so chaining them
        // has no effect.
        return this;
    }

    public sealed override ISemanticVersion ApplyOverrides()
    {
        return this;
    }

    public sealed override bool CanDisplay()
    {
        return false;
    }
}

internal sealed class FileMapper : FileMapperBase<SourceFileInfo, UploadInfo>
{
    public override PluginWeb_File CreateFile(SourceFileInfo pluginFile)
    {
        // NativeCadName is the raw name plus the suffix, while FileName is sanitized first and
        // then suffixed; a null name stays null in both. FileAssetType is Model whenever GetItems
        // returns a non-null collection, even an empty one, and Drawing otherwise. The fresh
        // DrawingExternalId GUID is overwritten by ApplyUploadInfo when that is called.
        var web = new PluginWeb_File
                  {
                      NativeCadName = EnsureExtension(pluginFile.Name),
                      Title = pluginFile.Name,
                      FileName = SanitizeFileName(pluginFile.Name),
                      NativeFileGuid = pluginFile.Guid,
                      SourceModelGuid = pluginFile.ura,
                      DrawingExternalId = Guid.NewGuid().ToString(),
                      ParentGuid = string.Empty,
                      FileAssetType = pluginFile.GetItems() != null ? DrawingKind.Model : DrawingKind.Drawing,
                      SheetNumber = pluginFile.urb,
                      PreviewSelections = new List<PluginWeb_PreviewSelection>()
                  };

        return web;
    }

    public override void ApplyUploadInfo(PluginWeb_File web, UploadInfo revit)
    {
        // LastUpload is the creation time converted to local time and formatted with a resource
        // format string; the length value is cast directly to a BuildingModelId.
        web.FileMappingState = FileMappingState.MappedToExisting;
        web.DrawingExternalId = revit.GetSecondaryCode();
        web.BuildingModelExternalId = revit.GetTitle();
        web.BuildingModelId = (BuildingModelId)revit.GetLength();
        web.LastUpload = revit.GetCreatedAt().ToLocalTime().ToString(ResourceStrings.pjw(-833987441));
        web.ExistingBimTitle = revit.GetDescription();
    }

    public override void StoreFileMapping(PluginWeb_File web, IMappingSelection selection, IProjectSource source, BuildingModelId? modelId = null)
    {
        ApplyItemMetadata(web, selection, source);
    }

    private string SanitizeFileName(string name)
    {
        // Sanitizing runs before the suffix is added, so the suffix itself never passes through
        // the sanitizer.
        name = FileNameSanitizer.SanitizeFileName(name);
        name = EnsureExtension(name);
        return name;
    }

    private string EnsureExtension(string name)
    {
        // Names already ending with the suffix are left alone, so repeated calls add it only once;
        // EndsWith here is case-sensitive, so a differently cased ending gets a second suffix.
        if (name != null && !name.EndsWith(ResourceStrings.pjw(-833991921)))
        {
            name += ResourceStrings.pjw(-833991921);
        }

        return name;
    }
}
