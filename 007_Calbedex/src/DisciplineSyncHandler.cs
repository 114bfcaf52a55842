/*
 * Configures the web view for discipline mapping and serves the values its command module reads
 * and writes. GetValueSource builds the window options and URL and registers a
 * DisciplineMappingServiceCommands bound to this handler. The getters read the session's active
 * selection and return key/value pairs keyed by two fixed ids: GridStage.mns for discipline and
 * DisciplinePropertyPlugin.FallbackMasterId for subdiscipline. SaveDisciplines updates the
 * selection state and writes the discipline value to every drawing file, then the subdiscipline
 * value, then refreshes the files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class DisciplineSyncHandler : IValueSourceProvider
{
    private readonly UploadControllerBase _calbedexCore;
    private readonly DisciplineSelectionMapper _disciplineMapper;

    public DisciplineSyncHandler(UploadControllerBase calbedexCore)
    {
        _calbedexCore = calbedexCore;
        _disciplineMapper = new DisciplineSelectionMapper();
    }

    public WebViewOptions GetValueSource()
    {
        var options = new WebViewOptions();
        options.SetTitle(ResourceStringLoader.LookupString(1372584239));
        options.SetWidth(1000);
        options.SetHeight(1200);
        options.SetMinWidth(500);
        options.SetMinHeight(600);
        // The core's handle is set as the window's parent.
        options.SetParentHandle(_calbedexCore.GetHandle());

        var baseUrl = _calbedexCore.GetTitle() + ResourceStringLoader.LookupString(1372529356);
        var commands = new List<CommandModule>
        {
            new DisciplineMappingServiceCommands(this)
        };

        // The base URL and one more segment are joined with a separator string and parsed by Uri,
        // which throws UriFormatException if the result is not a valid absolute URI.
        options.SetUrl(new Uri(string.Join(ResourceStringLoader.LookupString(1372536304),
            new[] { baseUrl, ResourceStringLoader.LookupString(1372584199) })).ToString());
        options.SetCommands(commands);
        // The list is passed by ref, so the core may change or replace the local reference after
        // it was handed to the options.
        _calbedexCore.AddCommands(ref commands);
        return options;
    }

    public PluginWeb_DisciplineSelection GetDisciplineSelection()
    {
        return _calbedexCore.GetSession2().Selection.GetActiveSelection();
    }

    public List<PluginWeb_File> GetDrawingFiles()
    {
        return _calbedexCore.GetSession2().FindAllFiles(a => a.IsDrawing());
    }

    /// <summary>
    /// Returns one pair for each of the two fixed keys, labelled with its default name.
    /// </summary>
    public static List<KeyValueRpc_IdString> GetDefaultKeyValues()
    {
        return new List<KeyValueRpc_IdString>
        {
            new KeyValueRpc_IdString((EntityId)GridStage.mns, GridStage.GetDisciplineLabel()),
            new KeyValueRpc_IdString((EntityId)DisciplinePropertyPlugin.FallbackMasterId, DisciplinePropertyPlugin.GetPluginName())
        };
    }

    public List<KeyValueRpc_IdString> GetDisciplineOptions()
    {
        var result = new List<KeyValueRpc_IdString>();
        // The first entry uses id -1 and the same label that GetDisciplineValues and
        // HasRequiredValues treat as the unclassified marker.
        result.Add(new KeyValueRpc_IdString((EntityId)(-1L), ResourceStringLoader.LookupString(1372584250)));
        var disciplines = _calbedexCore.GetContext().nye();
        // Keys count down from the invalid-property id. If it returned -100, disciplines X, Y and
        // Z would get -100, -101 and -102.
        int tempKey = PropertyMappingHelper.GetInvalidPropertyId();
        foreach (var discipline in disciplines)
        {
            result.Add(new KeyValueRpc_IdString((EntityId)tempKey, discipline));
            tempKey--;
        }
        return result;
    }

    public List<KeyValueRpc_IdString> GetDisciplineValues()
    {
        var items = new List<KeyValueRpc_IdString>();

        var disciplineSelection = GetDisciplineSelection();
        if (disciplineSelection != null)
        {
            // An explicit discipline takes precedence. Otherwise a true constant flag sends the
            // unclassified label, and if neither holds, no pair is added for that key.
            if (!string.IsNullOrEmpty(disciplineSelection.Discipline))
                items.Add(new KeyValueRpc_IdString((EntityId)GridStage.mns, disciplineSelection.Discipline));
            else if (disciplineSelection.ConstantDiscipline == true)
                items.Add(new KeyValueRpc_IdString((EntityId)GridStage.mns, ResourceStringLoader.LookupString(1372584250)));

            if (!string.IsNullOrEmpty(disciplineSelection.SubDiscipline))
                items.Add(new KeyValueRpc_IdString((EntityId)DisciplinePropertyPlugin.FallbackMasterId, disciplineSelection.SubDiscipline));
            else if (disciplineSelection.ConstantSubDiscipline == true)
                items.Add(new KeyValueRpc_IdString((EntityId)DisciplinePropertyPlugin.FallbackMasterId, ResourceStringLoader.LookupString(1372584250)));
        }

        return items;
    }

    public List<KeyValueRpc_IdString> GetConstantDisciplineValues()
    {
        var items = new List<KeyValueRpc_IdString>();
        var disciplineSelection = GetDisciplineSelection();
        if (disciplineSelection != null)
        {
            // A flag that is not true adds nothing, and a null constant value is sent as an empty
            // string.
            if (disciplineSelection.ConstantDiscipline == true)
                items.Add(new KeyValueRpc_IdString((EntityId)GridStage.mns, disciplineSelection.ConstantValueDiscipline ?? string.Empty));

            if (disciplineSelection.ConstantSubDiscipline == true)
                items.Add(new KeyValueRpc_IdString((EntityId)DisciplinePropertyPlugin.FallbackMasterId, disciplineSelection.ConstantValueSubDiscipline ?? string.Empty));
        }
        return items;
    }

    private bool IsValid(List<PluginWeb_PropertyChanges> values, List<KeyValueRpc_IdString> availableHeaders, out string message)
    {
        message = string.Empty;

        // On failure the caller gets false and a message, and a cancel-style dialog with details
        // is shown.
        if (!HasRequiredValues(values, availableHeaders))
        {
            message = ResourceStringLoader.LookupString(1372584073);
            var toSend = MessageBoxOptions.Cancel;
            toSend.SetDetails(MessageFactory.tga.ToLocalizedText());
            DialogServiceProxy.ShowMessage(toSend);
            return false;
        }

        // Each change is checked by PropertyChangeFilter2, and any failures are reported in an OK
        // dialog. In this path the message stays empty.
        var result = ValidationExtensions2.ValidateEach(new PropertyChangeFilter2(), values);
        var valid = !ValidationExtensions2.HasFailures(result);

        if (!valid)
            ValidationLogger.Report(result, MessageBoxOptions.Ok);

        return valid;
    }

    private void InsertValuesToFile(string val, int key, string constantValue, bool clear)
    {
        // The query is deferred and is enumerated only by the loop below.
        var filesToHandled = _calbedexCore.GetSession2().AllFiles.Where(item => item.IsDrawing()).Select(item => item.NativeFileGuid);
        // The lookup maps file guids to values for the given discipline name.
        var geometryLookupTable = _calbedexCore.GetContext().GetValues(val);

        foreach (var guidString in filesToHandled)
        {
            string valueToExecute = string.Empty;
            // A non-null constant wins even when empty. Otherwise the lookup value is used, and a
            // file missing from the lookup gets an empty string. With constant "E", every file
            // gets "E". With a null constant and no entry for a file, that file gets "".
            if (constantValue != null)
            {
                valueToExecute = constantValue;
            }
            else if (geometryLookupTable.TryGetValue(guidString, out var fileName))
            {
                valueToExecute = fileName;
            }

            // Values are applied one file at a time, each with the same key and clear flag.
            _calbedexCore.ApplyToFiles(new List<string>() { guidString }, (EntityId)key, valueToExecute, clear);
        }

        // Column visibility is toggled once, after all files are written.
        _calbedexCore.ToggleColumnVisibility((EntityId)key);
    }

    public bool SaveDisciplines()
    {
        if (_calbedexCore == null)
            return false;

        // The state is updated before the null check, so the check and the later reads see the
        // updated selection.
        _calbedexCore.GetSession2().Selection.UpdateDisciplineState();
        if (GetDisciplineSelection() == null)
            return false;

        // The selection is fetched again for each argument.
        InsertValuesToFile(GetDisciplineSelection().Discipline, GridStage.mns, GetDisciplineSelection().ConstantValueDiscipline, true);
        InsertValuesToFile(GetDisciplineSelection().SubDiscipline, DisciplinePropertyPlugin.FallbackMasterId, GetDisciplineSelection().ConstantValueSubDiscipline, true);

        // A single refresh follows both writes.
        _calbedexCore.RefreshFiles();

        return true;
    }

    private static bool HasRequiredValues(List<PluginWeb_PropertyChanges> values, List<KeyValueRpc_IdString> availableHeaders)
    {
        // Null or empty values pass, and so does a list with no unclassified headers.
        if (values != null && values.Count > 0)
        {
            var unClassifiedIds = availableHeaders.FindAll(a => a.Value == ResourceStringLoader.LookupString(1372584250));

            if (unClassifiedIds.Count > 0)
            {
                foreach (var unClassifiedId in unClassifiedIds.Select(a => a.Key))
                {
                    // Only the first change set is checked, and keys are compared as long values.
                    var changeValue = values[0].Changes.Find(a => (long)a.Key == (long)unClassifiedId);
                    if (changeValue != null)
                    {
                        // Convert.ToString turns a null value into an empty string, so a null
                        // value also fails. Headers with no matching change are ignored.
                        if (string.IsNullOrEmpty(Convert.ToString(changeValue.Value)))
                            return false;
                    }
                }
            }
        }

        return true;
    }
}
