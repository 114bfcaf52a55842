/*
 * Fills a read-only text column for drawing and view files, stored under the fixed definition ID
 * -993, from the session's discipline selection. IsAvailable shows the column only when some
 * session file already holds non-blank text for that ID. PopulateValues writes either one constant
 * sub-discipline to every file or a value resolved per file through the controller context. The
 * static GetFileTextValue lets callers read the stored text without an instance.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class DisciplinePropertyPlugin : PluginPropertyHandler
{
    /// <summary>
    /// Both GetDefinitionId and the static GetFileTextValue read this value, so instance and static
    /// reads address the same property; it is widened from int to long before the cast to EntityId.
    /// </summary>
    private static readonly int FallbackMasterId = -993;

    public static string GetPluginName() => MessageFactory.DisciplinePropertyName.GetText();
    public override string GetHandlerName() => GetPluginName();
    public override EntityId GetDefinitionId() => (EntityId)(long)FallbackMasterId;
    public override List<ViewFileType> GetAssetTypes() => new List<ViewFileType> { ViewFileType.Drawing, ViewFileType.View };

    public override int GetColumnWidth() => 100;
    public override int GetSortPriority() => 20;

    public override bool CanSort() => true;

    public override FieldType GetDataKind() => FieldType.Text;

    public override string GetNonEditableReason() => MessageFactory.DisciplinePropertyDescription.GetText();

    public override PluginWeb_Property CreateProperty()
    {
        var x = new PluginWeb_Property();

        x.PropertyName = GetHandlerName();
        x.RequiredForAssetTypes = GetAssetTypes();
        x.PropertyDefinitionMasterID = GetDefinitionId();
        x.PropertyType = GetDataKind();

        x.TextValue = null;
        x.DropdownValue = null;

        return x;
    }

    public static string GetFileTextValue(PluginWeb_File a)
    {
        // A null file or a file without the property both yield null through the null-conditional
        // chain.
        var x = a?.GetPropertyIfExists((EntityId)(long)FallbackMasterId);
        return x?.TextValue;
    }

    public override bool CheckEditable(UploadControllerBase a, PluginWeb_File b, out string e)
    {
        e = string.Empty;
        return false;
    }

    public override bool AppliesToFolders(List<PluginWeb_Folder> a, PluginWeb_File b)
    {
        return false;
    }

    public override bool IsAvailable(UploadControllerBase a)
    {
        // Returns true at the first file with non-blank text; files lacking the property or
        // holding null, empty or whitespace text are skipped, so an empty session gives false.
        foreach (var x in a.GetSession2().Files)
        {
            var y = x.GetPropertyIfExists(GetDefinitionId());
            if (y == null) continue;

            if (!string.IsNullOrWhiteSpace(y.TextValue))
                return true;
        }

        return false;
    }

    public override void PopulateValues(UploadControllerBase a, List<PluginWeb_File> b)
    {
        // With no selection nothing is written and existing values stay as they are.
        var m = a.GetSession2().DisciplineSelector.GetSelection();
        if (m == null)
            return;

        foreach (var x in b)
        {
            var p = FindProperty(x);
            if (p == null) continue;

            // A constant sub-discipline wins and is written even when it is null or blank;
            // otherwise a per-file value is resolved only when SubDiscipline has non-whitespace
            // text, else the file keeps its current value.
            if (m.ConstantSubDiscipline)
            {
                p.TextValue = m.ConstantValueSubDiscipline;
                continue;
            }

            if (!string.IsNullOrWhiteSpace(m.SubDiscipline))
            {
                p.TextValue = a.GetContext().ResolveSubDiscipline(x.NativeFileGuid, m.SubDiscipline);
            }
        }
    }

    protected override bool TryStoreValue(UploadControllerBase a, PluginWeb_File b, PluginWeb_Property c, object d, ref string e)
    {
        if (c == null)
        {
            e = $"{ResourceStringLoader.LookupString(1372559679)}{b.NativeCadName}{ResourceStringLoader.LookupString(1372577237)}";
            return false;
        }

        // Convert.ToString turns a null value into an empty string.
        c.TextValue = Convert.ToString(d);
        return true;
    }

    public override string GetFileValue(PluginWeb_File b)
    {
        var a = FindProperty(b);
        return a?.TextValue;
    }

    public override bool ValidateFiles(UploadControllerBase a, List<PluginWeb_File> b)
    {
        return true;
    }
}
