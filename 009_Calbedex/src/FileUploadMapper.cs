/*
 * Prepares PluginWeb_File records for upload; subclasses supply file creation, metadata and source
 * handling. InitializeFile clears the file's model identity, gives it a fresh drawing GUID and
 * then calls ResetProperties. ResetProperties replaces BoxData with defaults. Outside GET calls it
 * also fills in a default folder and clears one fixed property, then empties the values of
 * properties that match the site's items. ApplyItemMetadata builds properties from the site's
 * items and the user's permissions and merges them in by definition master id. It may take the
 * file name from the user's email, then chooses BoxData from the metadata and site types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal abstract class FileUploadMapper<TModel, TModelGroup>
{
    public abstract PluginWeb_File CreateFile(TModel model);

    public abstract void ApplyMetadata(
        PluginWeb_File file,
        TModelGroup modelgroup
    );

    public abstract void ApplySource(
        PluginWeb_File file,
        ICalbedexUser user,
        IHostServices hostServices,
        Identifier2? sourceId
    );

    public virtual void ResetProperties(
        PluginWeb_File a,
        IHostServices site,
        bool isGETCall
    )
    {
        // BoxData must be replaced first, because ApplyDefaultFolder writes FolderId and Path into
        // this new instance.
        a.BoxData = PluginWeb_BoxData.GetDefault();
        if (!isGETCall)
        {
            ApplyDefaultFolder(a, site);
            // The null-conditional makes this a no-op when the file has no property with this id.
            a.GetPropertyIfExists((Identifier2)(-989L))?.ClearValue();
        }

        // With no property list there is nothing to clear, so an empty list is set and the method
        // stops.
        if (a.Properties == null!)
        {
            a.Properties = [];
            return;
        }

        var l = site?.GetItems();
        if (l == null)
        {
            return;
        }

        // A HashSet gives constant-time lookups and drops duplicate ids. Only properties whose
        // master id is in the set lose their values; the rest are left alone.
        var ld = new HashSet<Identifier2>(l.Select(d => d.GetSiteUserId()));

        //if存在属性的，则清除
        foreach (var li in a.Properties)
        {
            if (ld.Contains(li.PropertyDefinitionMasterID))
            {
                li.ClearValue();
            }
        }
    }

    private static void ApplyDefaultFolder(
        PluginWeb_File a,
        IHostServices site
    )
    {
        // Takes the first type whose organization id is above -1. If the site is null or no type
        // matches, the default BoxData stays as it is.
        var f = site?.GetTypes()
            ?.FirstOrDefault(t => (long?)t.GetOrganizationId() > -1L);

        if (f == null)
        {
            return;
        }

        a.BoxData.FolderId = f.GetOrganizationId();
        a.BoxData.Path = f.GetDisplayName();
    }

    public virtual void InitializeFile(
        PluginWeb_File element,
        IHostServices site,
        bool isGETCall
    )
    {
        element.BuildingModelExternalId = null;
        element.BuildingModelId = (Identifier2)0L;
        // A new GUID on every call gives each initialized file its own drawing identity, even when
        // it is re-initialized.
        element.DrawingExternalId = Guid.NewGuid().ToString();
        element.LastUpload = null;
        element.ExistingBimTitle = null;

        // This runs before FileName is copied from NativeCadName, and the state is then marked
        // New.
        this.ResetProperties(element, site, isGETCall);

        element.FileName = element.NativeCadName;
        element.FileMappingState =
            FileMappingState.New;
    }

    public virtual void ApplyItemMetadata(
        PluginWeb_File element,
        ICalbedexUser element_metadata,
        IHostServices site
    )
    {
        var permissions = element_metadata?.GetPermissions();
        var definitions = site?.GetItems();

        // When the site has no items the list is null, and MergeProperties then only makes sure
        // Properties is not null.
        List<PluginWeb_Property>? newCustomPropertyList = definitions == null
            ? null
            : PluginWebPropertyExtensions.ToPluginWebProperties(definitions, permissions);

        MergeProperties(element, newCustomPropertyList);

        var model_group_original_name = element_metadata?.GetEmail();
        // The file name is overwritten only by an email value that is not blank.
        if (string.IsNullOrWhiteSpace(model_group_original_name) == false)
        {
            element.FileName = model_group_original_name;
        }

        // This covers BoxPropertyFilter metadata, or a SlideContent site with no metadata, where
        // BoxData is an empty instance. Returning here skips the Attachment branch.
        if (element_metadata is BoxPropertyFilter || (site is SlideContent && element_metadata is null))
        {
            element.BoxData = element_metadata is BoxPropertyFilter boxPropertyFilter ? PluginWeb_BoxData.From(boxPropertyFilter) : new PluginWeb_BoxData();
            return;
        }

        // In the ItemCollectionHolder case with null metadata, the cast passes null to From. If
        // neither branch applies, BoxData is left unchanged.
        if (element_metadata is Attachment || (site is ItemCollectionHolder && element_metadata is null))
        {
            element.BoxData = PluginWeb_BoxData.From(
                (Attachment)element_metadata, site
            );
        }
    }

    private static void MergeProperties(
        PluginWeb_File e,
        List<PluginWeb_Property>? pluginWeb_Propertys
    )
    {
        if (e.Properties == null!)
        {
            e.Properties = [];
        }

        if (pluginWeb_Propertys == null)
        {
            return;
        }

        foreach (var p in pluginWeb_Propertys)
        {
            //新取得的属性已经存在的,则覆盖数值；否则加上
            var ol = e.Properties.Find(l =>
                (long)l.PropertyDefinitionMasterID == (long)p.PropertyDefinitionMasterID
            );
            if (ol == null)
            {
                e.Properties.Add(p);
                continue;
            }

            // Shared values are copied first, then the text, date and dropdown values are
            // overwritten from the new property.
            PluginWeb_Property.CopySharedValues(p, ol);
            ol.TextValue = p.TextValue;
            ol.DateTimeValue = p.DateTimeValue;
            ol.DropdownValue = p.DropdownValue;
        }
    }
}
