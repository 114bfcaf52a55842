/*
 * Maps upload data onto a PluginWeb_File. Subclasses supply file creation, input application and
 * file context through the abstract members, while the shared virtual methods reset and fill the
 * file. InitializeFile clears identifiers, gives the file a fresh drawing ID, resets box data and
 * property values through MapModelBase, and marks the file New. ApplyFileData overlays property
 * values, a name and a box location taken from a source item and a catalog, merging properties by
 * definition ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal abstract class FileUploadMapper<T, R> {
    public abstract PluginWeb_File CreateFile(T arg);
    public abstract void ApplyInput (PluginWeb_File web, R calbedex);
    public abstract void SetFileContext(PluginWeb_File e, IFileGroupItem o, IProjectCatalog p, EntityId? loadType);


    /// <summary>
    /// Always replaces BoxData with the default first. Only a top-level file (isChild false) then
    /// gets a box location from the catalog and has property -989 cleared. Property values are
    /// cleared only for definitions the catalog supports; if the catalog or its list is null,
    /// existing values stay as they are.
    /// </summary>
    public virtual void MapModelBase(PluginWeb_File e, IProjectCatalog o, bool isChild) {
        e.BoxData = PluginWeb_BoxData.GetDefault();

        if (isChild is false) {
            MapBoxLocationFromDatasetInfo (e, o);
            
            e.GetPropertyIfExists(-989)?.ClearValue();
        }
        
        // Set property null values.
        if (e.Properties is null) {
            e.Properties = new List<PluginWeb_Property>();
        } else {
            var all_props_cont = o?.GetSupportedProperties(); // contained in dataset.
            if (all_props_cont is null) {
                return;
            }
            var all_props = all_props_cont;
            // A set gives constant-time lookups inside the loop, and duplicate definition IDs
            // collapse into one entry.
            var pdIds = new HashSet<EntityId>( all_props.Select(x => x.GetId()));
            
            foreach (var prop in e.Properties) {
                if (pdIds.Contains(prop.PropertyDefinitionMasterID)) {
                    prop.ClearValue();
                }
            }
        }
    }

    private static void MapBoxLocationFromDatasetInfo(PluginWeb_File e, IProjectCatalog o) {
        // Takes the first entry whose parent ID is above -1, so entries with a parent ID of -1 or
        // lower are skipped. With no such entry, BoxData keeps its default.
        var defaultBoxLocation =  o?.GetCatalogEntries()?.FirstOrDefault(x => x.GetParentId() > -1);
        if (defaultBoxLocation is null) {
            return;
        }

        e.BoxData.FolderId = defaultBoxLocation.GetParentId();
        e.BoxData.Path = defaultBoxLocation.GetGroupCode();
    }


    public virtual void InitializeFile(PluginWeb_File e, IProjectCatalog p, bool isChild) {
        // Generate a unique external ID.

        e.BuildingModelExternalId = null;
        e.BuildingModelId = 0;
        // A new GUID string is made on every call, so initializing the same file again changes its
        // drawing ID.
        e.DrawingExternalId = Guid.NewGuid().ToString();
        
        e.LastUpload = null;
        e.ExistingBimTitle = null;
        // Runs before FileName is set, and it replaces BoxData, so any box location set earlier is
        // lost.
        MapModelBase(e, p, isChild);
        
        e.FileName = e.NativeCadName;
        
        e.FileMappingState = FileMappingState.New;
    }

    public virtual void ApplyFileData(PluginWeb_File e, IFileGroupItem o, IProjectCatalog p) {
        var properties = o?.GetFileVersions();
        // Property values come from the item's file versions, shaped by the catalog's supported
        // definitions. With no catalog the list is null, and MapProperties then only ensures that
        // the property list exists.
        var web_properties = p?.GetSupportedProperties() is {} def_props ? PropertyMerger.MapToRPCDefinitionProperties(def_props, properties) : null;
        MapProperties(e, web_properties);
        var fn = o?.GetGroupName();
        // A blank or missing group name keeps the current FileName.
        if (!string.IsNullOrWhiteSpace(fn)) {
            e.FileName = fn;
        }
        // When only p matches, o is cast only if it is null, so the cast cannot throw.
        if (o is BoxFolderSource || (p is RecordCatalog && o is null)) {
            e.BoxData = o is BoxFolderSource b ? PluginWeb_BoxData.From(b) : new PluginWeb_BoxData();
        } else if (o is DirectoryNode || (p is FileNode && o is null)) {
            e.BoxData = PluginWeb_BoxData.From((DirectoryNode)o, p);
        }
    }

    /// <summary>
    /// Merges by PropertyDefinitionMasterID. An incoming property with no match is added as the
    /// same object; a match gets shared values plus text, date and dropdown values copied over.
    /// Find returns the first match, so if the file holds duplicates only the first is updated.
    /// </summary>
    private static void MapProperties(PluginWeb_File e, List<PluginWeb_Property> o) {
        e.Properties ??= new List<PluginWeb_Property>();

        if (o is null) {
            return;
        }

        foreach (var dp in o) {
            // Grab the existing property matching Definition ID
            var ep = e.Properties.Find(p => p.PropertyDefinitionMasterID == dp.PropertyDefinitionMasterID);
            if (ep is null) {
                // Add if not on the file.
                e.Properties.Add(dp);
                continue;
            }

            // Update Shared Values.
            PluginWeb_Property.CopySharedValues(dp, ep);

            ep.TextValue = dp.TextValue;
            ep.DateTimeValue = dp.DateTimeValue;
            ep.DropdownValue = dp.DropdownValue;
        }
    }
}
