using System.Linq;
using ExportStatus = Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus;

internal sealed class ElementSerializer : HashedFileElement
{
    public override string GetElementName()
    {
        return ResourceStringLoader.LookupString(1372562997);
    }

    public override System.Xml.Linq.XElement? ToXml()
    {
        return base.ToXml();
    }
}

internal sealed class ExportStatusEventArgs : System.EventArgs
{
    private ExportReport result;

    private string message;

    /// <summary>
    /// Any non-empty reportMessage marks the report as cancelled. The message is always written
    /// into the report, even when it is empty.
    /// </summary>
    public ExportStatusEventArgs(ExportReport report, string reportMessage = "", string message = "")
    {
        SetResult(report);
        SetMessage(message);
        report.Message = reportMessage;
        if (reportMessage != string.Empty)
        {
            report.IsCancelled = true;
        }
    }

    public ExportReport GetResult()
    {
        return result;
    }

    public void SetResult(ExportReport e)
    {
        result = e;
    }

    public string GetMessage()
    {
        return message;
    }

    public void SetMessage(string e)
    {
        message = e;
    }
}

/// <summary>
/// Import summary holding items, failed mappings, categories, sheets, warnings, notes, sections and
/// a title.
/// </summary>
internal sealed class ExportReport2
{
    private string title;

    private System.Collections.Generic.List<PluginStatusData> sections = new System.Collections.Generic.List<PluginStatusData>();

    private System.Collections.Generic.List<CadModel2> categories = new System.Collections.Generic.List<CadModel2>();

    private System.Collections.Generic.List<PluginSettings3> sheets = new System.Collections.Generic.List<PluginSettings3>();

    private System.Collections.Generic.List<ProjectDetails> items = new System.Collections.Generic.List<ProjectDetails>();

    private System.Collections.Generic.List<System.Tuple<FluentValidation.Results.ValidationFailure, ProjectDetails>> failures = new System.Collections.Generic.List<System.Tuple<FluentValidation.Results.ValidationFailure, ProjectDetails>>();

    private System.Collections.Generic.List<RoomExportData> warnings = new System.Collections.Generic.List<RoomExportData>();

    private System.Collections.Generic.List<LevelInfo2> notes = new System.Collections.Generic.List<LevelInfo2>();

    private ExportReport2()
    {
    }

    /// <summary>
    /// A null source gives an empty report whose lists are empty, not null, and whose title is
    /// null.
    /// </summary>
    internal static ExportReport2 FromImportData(ServiceAccessor e)
    {
        ExportReport2 report = new ExportReport2();
        if (e == null)
        {
            return report;
        }

        // The out list of ReadItems is stored as the failures, with each failure paired with its
        // item.
        report.SetItems(e.ReadItems(out System.Collections.Generic.List<System.Tuple<FluentValidation.Results.ValidationFailure, ProjectDetails>> succesfulMappings));
        report.SetFailures(succesfulMappings);
        Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372574190), report.GetItems().Count, succesfulMappings.Count));
        report.SetCategories(e.ReadCategories());
        Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372574119), report.GetCategories().Count));
        report.SetSheets(e.ReadSheets());
        Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372574105), report.GetSheets().Count));
        report.SetWarnings(e.ReadWarnings());
        Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372574071), report.GetWarnings().Count));
        report.SetNotes(e.ReadNotes());
        report.SetTitle(e.ReadServiceName());
        report.SetSections(e.ReadSections());
        return report;
    }

    public System.Collections.Generic.List<PluginStatusData> GetSections()
    {
        return sections;
    }

    private void SetSections(System.Collections.Generic.List<PluginStatusData> e)
    {
        sections = e;
    }

    public System.Collections.Generic.List<CadModel2> GetCategories()
    {
        return categories;
    }

    private void SetCategories(System.Collections.Generic.List<CadModel2> e)
    {
        categories = e;
    }

    public System.Collections.Generic.List<PluginSettings3> GetSheets()
    {
        return sheets;
    }

    private void SetSheets(System.Collections.Generic.List<PluginSettings3> e)
    {
        sheets = e;
    }

    public System.Collections.Generic.List<ProjectDetails> GetItems()
    {
        return items;
    }

    private void SetItems(System.Collections.Generic.List<ProjectDetails> e)
    {
        items = e;
    }

    public System.Collections.Generic.List<System.Tuple<FluentValidation.Results.ValidationFailure, ProjectDetails>> GetFailures()
    {
        return failures;
    }

    private void SetFailures(System.Collections.Generic.List<System.Tuple<FluentValidation.Results.ValidationFailure, ProjectDetails>> e)
    {
        failures = e;
    }

    public System.Collections.Generic.List<RoomExportData> GetWarnings()
    {
        return warnings;
    }

    private void SetWarnings(System.Collections.Generic.List<RoomExportData> e)
    {
        warnings = e;
    }

    public System.Collections.Generic.List<LevelInfo2> GetNotes()
    {
        return notes;
    }

    private void SetNotes(System.Collections.Generic.List<LevelInfo2> e)
    {
        notes = e;
    }

    public string GetTitle()
    {
        return title;
    }

    private void SetTitle(string e)
    {
        title = e;
    }

    public CadModel2? FindCategoryByGuid(string e)
    {
        return GetCategories().Find((CadModel2 itemType) => itemType.Guid == e);
    }

    public ProjectDetails? FindItemByGuid(string e)
    {
        return GetItems().Find((ProjectDetails mapping) => mapping.Guid == e);
    }

    /// <summary>
    /// A linear Contains runs for each item, so the cost grows with the number of items times the
    /// number of guids.
    /// </summary>
    public System.Collections.Generic.List<ProjectDetails> FindItemsByGuids(System.Collections.Generic.List<string> e)
    {
        return GetItems().FindAll((ProjectDetails m) => e.Contains(m.Guid));
    }
}
