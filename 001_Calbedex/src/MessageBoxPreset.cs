/*
 * Holds a mutable struct of message box settings with two ready-made static presets, a schedule
 * builder that wraps a copy of the given settings in a BoxSyncTaskImpl, and helpers that merge or
 * blank CAD box upload data in place. The presets are built once in the static constructor by
 * calling setters on the static fields themselves. The merger matches columns and properties by
 * PropertyDefinitionMasterID and existing files by MasterID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.RPC;
using static TalbeZa.Core.SharedCommands.MessageBoxCommands;


/// <summary>
/// Value type: copying a preset, for example into a local from Affirmative, and then calling a
/// setter changes only that copy, never the shared static preset.
/// </summary>
public struct MessageBoxPreset {
    public static MessageBoxPreset Affirmative;
    public static MessageBoxPreset Negative;
    private string _msg;
    private int? _saveLineIndex;
    private int? _headerLineIndex;
    private string _failName;
    private string _warnName;
    private MessageBoxButtons _icon;
    private Action _act;
    private MessageBoxButtonDefinition[] _butts;
    
    /// <summary>
    /// Setters here act on the static fields directly, so each call changes the stored preset. Both
    /// presets use the same title resolver key and an empty detail; they differ in message key and
    /// in kind, Question versus Information.
    /// </summary>
    static MessageBoxPreset(){
        Affirmative = default(MessageBoxPreset);
        Affirmative.SetTitle(StringResolver.Resolve(539601248));
        Affirmative.SetMessage(Localizer.Translate(StringResolver.Resolve(539611070)));
        Affirmative.SetDetail(string.Empty);
        Affirmative.SetKind(MessageBoxButtons.Question);
        Negative = default(MessageBoxPreset);
        Negative.SetTitle(StringResolver.Resolve(539601248));
        Negative.SetMessage(Localizer.Translate(StringResolver.Resolve(539611046)));
        Negative.SetDetail(string.Empty);
        Negative.SetKind(MessageBoxButtons.Information);
    }
    
    /// <summary>
    /// The title lives in _msg; each getter reads from a copy of this, which returns the same
    /// value.
    /// </summary>
    public string GetTitle()
    {
        var a = this; return a._msg;
    }
    
    
    public void SetTitle(string v)
    {
        _msg = v;
    }
    
    public int? GetPrimaryCode()
    {
        var a = this;
        return a._saveLineIndex;
    }
    
    
    public void SetPrimaryCode(int? v)
    {
        _saveLineIndex = v;
    }
    
    public int? GetSecondaryCode()
    {
        
        var a = this; return a._headerLineIndex;
    }

    public void SetSecondaryCode(int? v)
    {
        _headerLineIndex = v;
    }
    
    public string GetMessage()
    { 
        var a= this;
        return a._failName; 
    }
    
    
    public void SetMessage(string v)
    {
        _failName = v;
    }
    
    public string GetDetail()
    {
        
        var a=this;
        return a._warnName;
    }
    
    
    public void SetDetail(string v)
    {
        _warnName = v;
    }
    
    public MessageBoxButtons GetKind()
    { 
        var a = this; 
        return a._icon; 
    }
    
    
    public void SetKind(MessageBoxButtons v) { _icon = v; }
    
    public Action GetOnClick() {
        ref MessageBoxPreset a = ref this;
        return a._act;
    }
    
    
    public void SetOnClick(Action v) { _act = v; }
    
    
    public MessageBoxButtonDefinition[] GetButtons()
    { 
        
        var a = this;
        return a._butts;
    }
    
    public void SetButtons(MessageBoxButtonDefinition[] v) { _butts = v; }
}

   internal sealed class BoxSyncTaskFactory : IScheduleBuilder
   {
       /// <summary>
       /// The count parameter is only passed on as the split count; export geometry is always
       /// switched on.
       /// </summary>
       public ProxyGeneratorBase BuildSchedule(
           TermLinker termLinker
           , List<ProjectSettings> settings
           , List<OperationContext> contexts
           , int count
       ){
           var linker = termLinker;
           var all = settings;
           // ToList gives the task its own list, so later changes to the caller's settings list do
           // not reach it, while contexts is shared as passed.
           var items = all.ToList();
           var task = new BoxSyncTaskImpl(linker, items, contexts);
           task.SetExportGeometry(true);
           task.SetSplitCount(count);
           return task;
       }
   }

   internal static class CadUploadDataMerger
   {

       /// <summary>
       /// Returns without changing anything when either argument is null. Each of the three
       /// collections is merged with its own key selector, and the file key is a nullable EntityId.
       /// </summary>
       public static void MergeUploadData(CAD_BoxUploadData existing, CAD_BoxUploadData current)
       {
           if (existing == null || current == null) return;
           var existingColumns = existing.Columns;
           var currentColumns = current.Columns;
           Func<BoxCADColumn, EntityId> columnKey = column => column.PropertyDefinitionMasterID;
           EnumerableExtensions.MergeDistinctBy(existingColumns, currentColumns, columnKey);
           var existingProperties = existing.Properties;
           var currentProperties = current.Properties;
           var propertyKey = new Func<CAD_BoxProperty, EntityId>(property => property.PropertyDefinitionMasterID);
           EnumerableExtensions.MergeDistinctBy(existingProperties, currentProperties, propertyKey);
           EnumerableExtensions.MergeDistinctBy(
               existing.ExistingFiles,
               current.ExistingFiles,
               new Func<CAD_BoxFile, EntityId?>(file => file.MasterID));
       }
       

       /// <summary>
       /// A null argument is ignored; otherwise every property is blanked in place, and text,
       /// dropdown and date values are reset.
       /// </summary>
       public static void ClearProperties(CAD_BoxUploadData data)
       {
           if (data == null) return;
           data.Properties.ForEach(x =>
           {
               x.TextValue = string.Empty;
               // Properties with no dropdown value skip this block, so only an existing dropdown
               // has its value, selected entry and selected key cleared.
               if (x.DropdownValue != null)
               {
                   x.DropdownValue.Value = string.Empty;
                   x.DropdownValue.SelectedEntry = null;
                   x.DropdownValue.SelectedKey = string.Empty;
               }
               x.DateTimeValue = null;
           });
       }

   }
