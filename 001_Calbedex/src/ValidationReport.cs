/*
 * Collects the mapping data for the open building into one read-only report. Create is the only
 * way to build it: it reads variables, their validation failures, categories, custom buildings, a
 * string value and external categories from the query result, and logs the counts as it goes.
 * Private setters are used only by Create, so later readers only get data. Lookups search the
 * stored lists by Guid.
 */
using FluentValidation.Results;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ValidationReport
{
    /// <summary>
    /// Returned by Version(), whatever its field name suggests; it stays null when Create gets a
    /// null result.
    /// </summary>
    private string UnmappedPropertiesJsonArray;
    private List<ExportOptionsData> ExternalCategories = new List<ExportOptionsData>();
    private List<CadFile> CalbedexCategories = new List<CadFile>();
    private List<DrawingFile> CalbedexVariables = new List<DrawingFile>();
    /// <summary>
    /// Each failure is paired with the variable it refers to.
    /// </summary>
    private List<Tuple<ValidationFailure, DrawingFile>> GetInfoErrors = new List<Tuple<ValidationFailure, DrawingFile>>();
    private List<PluginStateData> CustomBuildingsInfo = new List<PluginStateData>();

    /// <summary>
    /// Private, so instances come only from Create.
    /// </summary>
    private ValidationReport()
    {
    }

    internal static ValidationReport Create(RemoteQueryService result)
    {
        var validationResult = new ValidationReport();

        // A null result gives a report with empty lists and a null version string, and no logging
        // is done.
        if (result == null)
            return validationResult;

        validationResult.SetCalbedexVariables(result.GetCalbedexVariables(out var validationFailures));
        // The failures come from the out parameter filled by the previous call, so this line must
        // follow it.
        validationResult.SetGetInfoErrors(validationFailures);
        Logger.Info($"Received {validationResult.Elements().Count} Calbedex variables and {validationFailures.Count} errors while retrieving the mapping for the currently opened building. The error is displayed to the end user, and the categories will be logged.", null);
        validationResult.SetCalbedexCategories(result.GetCategories());
        Logger.Info($"Received {validationResult.Components().Count} Calbedex categories while retrieving the mapping for the currently opened building.", null);
        validationResult.SetCustomBuildingsInfo(result.GetCustomBuildings());
        Logger.Info($"Received {validationResult.Notes().Count} Calbedex custom buildings while retrieving the mapping for the currently opened building.", null);
        // The endpoint string is stored as the value Version() returns.
        validationResult.SetUnmappedPropertiesJsonArray(result.GetEndpoint());
        validationResult.SetExternalCategories(result.GetExternalCategories());

        return validationResult;
    }

    public CadFile FindComponent(string guid)
    {
        // Returns the first category whose Guid equals the argument exactly (ordinal,
        // case-sensitive), or null if none matches.
        return Components().Find(calbedexCategory => calbedexCategory.Guid == guid);
    }

    public DrawingFile FindElement(string guid)
    {
        return Elements().Find(calbedexVariable => calbedexVariable.Guid == guid);
    }

    public List<DrawingFile> FindElementsByGuids(List<string> variableGuids)
    {
        // Each variable is kept if its Guid occurs anywhere in the given list. Results follow the
        // stored order, not the order of the guids, and a duplicate guid still yields only one
        // match.
        return Elements().FindAll(calbedexVariable => variableGuids.Contains(calbedexVariable.Guid));
    }

    public List<CadFile> Components()
    {
        // Returns the stored list itself, so changes a caller makes to it change the report.
        return CalbedexCategories;
    }

    private void SetCalbedexCategories(List<CadFile> value)
    {
        CalbedexCategories = value;
    }

    public List<DrawingFile> Elements()
    {
        return CalbedexVariables;
    }

    private void SetCalbedexVariables(List<DrawingFile> value)
    {
        CalbedexVariables = value;
    }

    public List<Tuple<ValidationFailure, DrawingFile>> Failures()
    {
        return GetInfoErrors;
    }

    private void SetGetInfoErrors(List<Tuple<ValidationFailure, DrawingFile>> value)
    {
        GetInfoErrors = value;
    }

    public List<PluginStateData> Notes()
    {
        return CustomBuildingsInfo;
    }

    private void SetCustomBuildingsInfo(List<PluginStateData> value)
    {
        CustomBuildingsInfo = value;
    }

    public List<ExportOptionsData> Configurations()
    {
        return ExternalCategories;
    }

    private void SetExternalCategories(List<ExportOptionsData> value)
    {
        ExternalCategories = value;
    }

    public string Version()
    {
        return UnmappedPropertiesJsonArray;
    }

    private void SetUnmappedPropertiesJsonArray(string value)
    {
        UnmappedPropertiesJsonArray = value;
    }
}
