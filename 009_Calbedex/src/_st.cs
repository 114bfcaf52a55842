/*
 * Maps client models. BuildValidationSummary folds a list of upload statuses into a ReportOptions,
 * ToFeatureKind translates module enum values, and ToUploadSettings copies project upload settings
 * into a ClientOptions2. The summary pairs each status's FileGuid with its error, warning and
 * server-error text in three lists, one entry per status in input order. The delegates for these
 * projections are created on first use, cached in static fields of a nested class and reused by
 * later calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Client.Shared.Models;
using ModuleRecord = Calbedex.Plugins.Core.RPC.CADModulesEnum;

/// <summary>
/// Class for converting types.
/// </summary>
internal static class ValidationResultMapper
{
    /// <summary>
    /// An empty list gives three empty lists and a null title; a null list makes Select throw
    /// ArgumentNullException. Duplicate FileGuids are kept, because the entries are lists rather
    /// than dictionaries.
    /// </summary>
    internal static ReportOptions BuildValidationSummary(this List<UploadStatus> statuses)
    {
        ReportOptions report = new ReportOptions();
        report.SetTags(null);
        report.SetCategories(null);

        // Reads the cached delegate and creates and stores one only when it is null; the warning
        // and server-error selectors repeat this pattern.
        Func<UploadStatus, KeyValueStringString> errorSelector = KeyValueSelectors.ErrorSelector;
        if (errorSelector == null)
        {
            errorSelector = new Func<UploadStatus, KeyValueStringString>(KeyValueSelectors.Instance.ErrorKeyValue);
            KeyValueSelectors.ErrorSelector = errorSelector;
        }

        report.SetPrimaryOptions(statuses.Select(errorSelector).ToList());

        Func<UploadStatus, KeyValueStringString> warningSelector = KeyValueSelectors.WarningSelector;
        if (warningSelector == null)
        {
            warningSelector = new Func<UploadStatus, KeyValueStringString>(KeyValueSelectors.Instance.WarningKeyValue);
            KeyValueSelectors.WarningSelector = warningSelector;
        }

        report.SetExtras(statuses.Select(warningSelector).ToList());

        Func<UploadStatus, KeyValueStringString> serverErrorSelector = KeyValueSelectors.ServerErrorSelector;
        if (serverErrorSelector == null)
        {
            serverErrorSelector = new Func<UploadStatus, KeyValueStringString>(KeyValueSelectors.Instance.ServerErrorKeyValue);
            KeyValueSelectors.ServerErrorSelector = serverErrorSelector;
        }

        report.SetAttributes(statuses.Select(serverErrorSelector).ToList());
        // The title is the server error of the first status only, or null when the list is empty.
        report.SetTitle(statuses.Select(status => status.ServerError).FirstOrDefault());
        return report;
    }

    /// <summary>
    /// Holds the cached delegates and the one shared instance whose methods they bind to.
    /// </summary>
    [Serializable]
    private sealed class KeyValueSelectors
    {
        public static Func<UploadStatus, KeyValueStringString> ErrorSelector;

        public static Func<UploadStatus, KeyValueStringString> WarningSelector;

        public static Func<UploadStatus, KeyValueStringString> ServerErrorSelector;

        public static Func<UploadStatus, string> ServerErrorTextSelector;

        public static readonly KeyValueSelectors Instance = new KeyValueSelectors();

        internal KeyValueStringString ErrorKeyValue(UploadStatus status)
        {
            return new KeyValueStringString(status.FileGuid, status.Error);
        }

        internal KeyValueStringString WarningKeyValue(UploadStatus status)
        {
            return new KeyValueStringString(status.FileGuid, status.Warning);
        }

        internal KeyValueStringString ServerErrorKeyValue(UploadStatus status)
        {
            return new KeyValueStringString(status.FileGuid, status.ServerError);
        }
    }
}

/// <summary>
/// Class for converting types.
/// </summary>
internal static class FeatureKindMapper
{
    /// <summary>
    /// Values without a matching case map to Unknown instead of throwing.
    /// </summary>
    internal static PluginFeature ToFeatureKind(this ModuleRecord module)
    {
        switch (module)
        {
            case ModuleRecord.Comments:
                return PluginFeature.Comments;
            case ModuleRecord.Upload:
                return PluginFeature.Upload;
            case ModuleRecord.ClashDetection:
                return PluginFeature.ClashDetection;
            case ModuleRecord.ModelSelection:
                return PluginFeature.ModelSelection;
            case ModuleRecord.ModelValidation:
                return PluginFeature.ModelValidation;
            default:
                return PluginFeature.Unknown;
        }
    }
}

/// <summary>
/// Class for converting types.
/// </summary>
internal static class UploadSettingsMapper
{
    /// <summary>
    /// Returns null for null settings. Otherwise ToList copies the extension collections into new
    /// lists, so later changes to the settings' collections are not reflected, and a null
    /// collection makes ToList throw.
    /// </summary>
    internal static IDisplayOptions ToUploadSettings(this ProjectUploadSettings settings)
    {
        if (settings == null)
        {
            return null;
        }

        ClientOptions2 options = new ClientOptions2();
        options.Source = (Identifier2)settings.ProjectID;
        options.Includes = settings.AllowedDrawingExtension.ToList();
        options.Excludes = settings.AllowedModelExtension.ToList();
        options.SetShowHidden(settings.BoxUploadRequired);
        options.SetShowGrid(settings.HasBoxPage);
        options.SetShowLabels(settings.UploadAllHiddden);
        return options;
    }
}
