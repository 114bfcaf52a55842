/*
 * Serves the plugin web page that maps discipline and sub-discipline onto the drawing files of an
 * upload. `GetRenderOptions` sizes the window, builds the page address from the session id, and
 * registers a command set bound to this mapper. The read methods turn the upload model's active
 * discipline selection, or the file store's discipline names, into key/value lists for the page.
 * `CommitDisciplineMapping` validates the page's changes and merges them into a new selection. It
 * then applies that selection to the upload model, writes the values onto every drawing file and
 * refreshes the file list. All state lives in the host `_main`, reached through its upload model
 * and file store.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class DisciplineMapper(UploadPluginBase main) : IUserSessionProvider
{
    private readonly UploadPluginBase _main = main;
    /// <summary>
    /// Used only by `CommitDisciplineMapping`, to merge the page's changes into the current
    /// selection.
    /// </summary>
    private readonly DisciplineSelectionMapper _selectionMapper = new();


    public RenderOptions GetRenderOptions()
    {
        RenderOptions info = new RenderOptions();
        info.SetName(SolteNex.Language.KeyLabel.PluginConstants.PluginName);
        info.SetWidth(1000);
        info.SetLeft(1200);
        info.SetHeight(500);
        info.SetTop(600);
        info.SetHandle(_main.GetWindowHandle());
        // The page's command layer, bound to this mapper so page calls land on the methods below.
        List<PluginCommands> registeredModules = new List<PluginCommands>()
        {
            new DisciplineMappingServiceCommands(this)
        };

        // The session id prefixes the page name, and the result is joined with the web path by the
        // delimiter. `Uri` then checks the address and throws `UriFormatException` if it is not an
        // absolute URI.
        string baseUrl = _main.GetSessionId() + SolteNex.Language.KeyLabel.PluginConstants.PluginWebPage;
        info.SetDescription(new Uri(string.Join(SolteNex.Language.KeyLabel.PluginConstants.Delimiter, baseUrl, SolteNex.Language.KeyLabel.PluginConstants.PluginWebPath)).ToString());
        info.SetLayers(registeredModules);

        // Passed by ref, so the host may reassign the local list. `info` keeps the reference given
        // to `SetLayers` above, so only items added to that same list reach it.
        _main.AddCommands(ref registeredModules);

        return info;
    }

    public PluginWeb_DisciplineSelection GetDisciplineSelection()
    {
        return _main.UploadModel().Disciplines.GetActiveSelection();
    }

    public List<PluginWeb_File> GetDrawingFiles()
    {
        return _main.UploadModel()
                .FindFiles(
                    x =>
                x.IsDrawing()
                );
    }

    public static List<KeyValueRpc_IdString> GetDefaultKeyValues()
    {
        // Both entries use the same two keys that the other list builders use: discipline and
        // sub-discipline.
        return [new((Identifier2)DisciplineKeys.Discipline, DisciplineKeys.GetDisciplineLabel()),
            new((Identifier2)FieldKeys.SubDiscipline, FieldKeys.GetSubDisciplineLabel())];
    }

    public List<KeyValueRpc_IdString> BuildDisciplineIdValues()
    {
        // Id -1 is reserved for the "None" entry that always heads the list.
        List<KeyValueRpc_IdString> fieldTypeOptions = new List<KeyValueRpc_IdString>() { new((Identifier2)(-1L), SolteNex.Language.KeyLabel.PluginConstants.None) };
        // Discipline names get ids counting down from the minimum property index. If that index is
        // m, names A and B get m and m-1.
        int index = DropdownBuilder.GetMinimumPropertyIndex();
        foreach (string fieldName in _main.FileStore().GetDisciplineNames())
        {
            fieldTypeOptions.Add(new((Identifier2)index, fieldName));
            index--;
        }
        return fieldTypeOptions;
    }

    /// <summary>
    /// For each key, a mapped field name wins, and a key in constant mode without a field is shown
    /// as "None". A key with neither is left out, and a missing selection gives an empty list.
    /// </summary>
    public List<KeyValueRpc_IdString> BuildSelectedDisciplineValues()
    {
        List<KeyValueRpc_IdString> disciplines = [];
        PluginWeb_DisciplineSelection? disciplineOption = GetDisciplineSelection();
        if (disciplineOption != null)
        {
            if (!String.IsNullOrEmpty(disciplineOption.Discipline))
            {
                disciplines.Add(new((Identifier2)DisciplineKeys.Discipline, disciplineOption.Discipline));
            }
            else if (disciplineOption.ConstantDiscipline)
            {
                disciplines.Add(new((Identifier2)DisciplineKeys.Discipline, SolteNex.Language.KeyLabel.PluginConstants.None));
            }

            if (!String.IsNullOrEmpty(disciplineOption.SubDiscipline))
            {
                disciplines.Add(new((Identifier2)FieldKeys.SubDiscipline, disciplineOption.SubDiscipline));
            }
            else if (disciplineOption.ConstantSubDiscipline)
            {
                disciplines.Add(new((Identifier2)FieldKeys.SubDiscipline, SolteNex.Language.KeyLabel.PluginConstants.None));
            }
        }

        return disciplines;
    }

    /// <summary>
    /// Only keys in constant mode appear, and a null constant value is sent as an empty string.
    /// </summary>
    public List<KeyValueRpc_IdString> BuildConstantDisciplineValues()
    {
        List<KeyValueRpc_IdString> disciplines = [];

        PluginWeb_DisciplineSelection? disciplineOption = GetDisciplineSelection();
        if (disciplineOption != null)
        {
            if (disciplineOption.ConstantDiscipline)
            {
                disciplines.Add(new((Identifier2)DisciplineKeys.Discipline, disciplineOption.ConstantValueDiscipline ?? String.Empty));
            }

            if (disciplineOption.ConstantSubDiscipline)
            {
                disciplines.Add(new((Identifier2)FieldKeys.SubDiscipline, disciplineOption.ConstantValueSubDiscipline ?? String.Empty));
            }
        }

        return disciplines;
    }

    /// <summary>
    /// Runs two checks in order: a "None" mapping must come with a value, then the change validator
    /// runs over every change set. `invalidPropertyName` is set only by the first check; validator
    /// failures are logged and leave it empty.
    /// </summary>
    private bool PropertyValuesAreValid(List<PluginWeb_PropertyChanges> requestArgs, List<KeyValueRpc_IdString> currentDisciplineValues, out string invalidPropertyName)
    {
        invalidPropertyName = String.Empty;
        if (!GetDisciplineValue(requestArgs, currentDisciplineValues))
        {
            invalidPropertyName = SolteNex.Language.KeyLabel.SetDiscipline.PluginView_DisciplineMapping_Error_MustHaveDisicipline;
            DialogOptions msg = DialogOptions.Secondary;
            msg.SetDescription(MessageCatalog.MessageTemplate080.Render());
            MessageBoxService.ShowMessage(msg);
            return false;
        }

        List<FluentValidation.Results.ValidationResult> validationResults = ValidatorExtensions.ValidateAll<PluginWeb_PropertyChanges>(new PropertyChangeFilter(), requestArgs);
        bool isValid = !ValidatorExtensions.HasFailures(validationResults);
        if (!isValid)
        {
            ValidationMessages.LogResults(validationResults, DialogOptions.Primary);
        }
        return isValid;
    }

    /// <summary>
    /// For each drawing file, a non-null `constantValue` wins, even an empty one. Otherwise the
    /// file's own value for `property` is used, looked up by native file guid, and a file with no
    /// value gets an empty string.
    /// </summary>
    private void UpdateRevitParameter(string? property, int autoFill, string? constantValue, bool modelsPerDiscipline)
    {
        IEnumerable<string?> selectedFilesNativeGuids = _main.UploadModel().Files.Where(x => x.IsDrawing()).Select(x => x.NativeFileGuid);
        // Example: with `constantValue` null and `fieldToValue` {g1: "Arch"}, file g1 receives
        // "Arch" and file g2 receives "".
        Dictionary<string?, string?> fieldToValue = _main.FileStore().GetValues(property);
        foreach (string? fileGuid in selectedFilesNativeGuids)
        {
            string? constantValueToUpdate = String.Empty;
            if (constantValue != null)
            {
                constantValueToUpdate = constantValue;
            }
            else if (fieldToValue.TryGetValue(fileGuid, out string? fieldValue))
            {
                constantValueToUpdate = fieldValue;
            }

            // Files are written one at a time, each with its own value, under the id `autoFill`.
            _main.ApplyFileChanges([fileGuid],
                (Identifier2)autoFill,
                constantValueToUpdate,
                modelsPerDiscipline);
        }
        // The column is toggled once, after every file has been written.
        _main.ToggleCustomColumn((Identifier2)autoFill);
    }

    public bool SaveDisciplineSelection()
    {
        // False only when the mapper was built without a host.
        if (_main == null) { return false; }
        // Updates the discipline state first, so the two writes below read the selection after
        // that update.
        _main.UploadModel().Disciplines.UpdateDisciplineState();
        UpdateRevitParameter(_main.UploadModel().Disciplines.GetActiveSelection().Discipline, DisciplineKeys.Discipline, _main.UploadModel().Disciplines.GetActiveSelection().ConstantValueDiscipline, true);
        UpdateRevitParameter(_main.UploadModel().Disciplines.GetActiveSelection().SubDiscipline, FieldKeys.SubDiscipline, _main.UploadModel().Disciplines.GetActiveSelection().ConstantValueSubDiscipline, true);
        _main.RefreshFiles();
        return true;
    }

    /// <summary>
    /// The page's mapping replaces the discipline selection (a "None" key takes its constant from
    /// the first change set) and the values it gives are written onto the drawing files.
    /// </summary>
    public bool CommitDisciplineMapping(List<PluginWeb_PropertyChanges> propertyChanges, List<KeyValueRpc_IdString> mappings)
    {
        if (!PropertyValuesAreValid(propertyChanges, mappings, out string invalidPropertyName))
        {
            FileLogger.Debug(invalidPropertyName, null);
            return false;
        }
        // Merges from the current selection, so keys the page did not change keep their earlier
        // values.
        PluginWeb_DisciplineSelection selection = _selectionMapper.UpdateSelection(GetDisciplineSelection(), propertyChanges, mappings);
        _main.UploadModel().ApplyDisciplineSelection(selection);
        // The discipline is written before the sub-discipline, and the file list is refreshed only
        // after both writes.
        UpdateRevitParameter(selection.Discipline, DisciplineKeys.Discipline, selection.ConstantValueDiscipline, true);
        UpdateRevitParameter(selection.SubDiscipline, FieldKeys.SubDiscipline, selection.ConstantValueSubDiscipline, true);
        _main.RefreshFiles();
        return true;
    }

    public List<KeyValueStringString> GetPropertyValuesOnFiles(List<string> fileGuids, string propertyName, Identifier2 propertyId)
        => DropdownBuilder.BuildKeyValues(fileGuids, propertyName, propertyId, _main);

    /// <summary>
    /// True when there are no changes or no mapping is set to "None". Only the first change set is
    /// searched: a "None" key whose entry converts to an empty string fails, while a missing entry
    /// passes.
    /// </summary>
    private bool GetDisciplineValue(List<PluginWeb_PropertyChanges> requestArgs, List<KeyValueRpc_IdString> currentDisciplineValues)
    {
        if (requestArgs == null || requestArgs.Count <= 0)
        {
            return true;
        }

        List<KeyValueRpc_IdString> disciplines = currentDisciplineValues.FindAll(x => x.Value == SolteNex.Language.KeyLabel.PluginConstants.None);
        if (disciplines.Count <= 0)
        {
            return true;
        }

        foreach (long dataKey in disciplines.Select(x => x.Key))
        {
            // Example: mappings [(Discipline, "None")] with first changes {Discipline: ""} returns
            // false, while {Discipline: "Arch"} returns true.
            KeyValueRpc_IdObject? disciplineItem = requestArgs[0].Changes.Find(x => (long)x.Key == dataKey);
            if (disciplineItem != null && String.IsNullOrEmpty(Convert.ToString(disciplineItem.Value)))
            {
                return false;
            }
        }
        return true;
    }
}

/// <summary>
/// Adds no members; all validation comes from `ValidatorBase&lt;UploadDescriptor&gt;`.
/// </summary>
internal sealed class ItemCatalog : ValidatorBase<UploadDescriptor>
{
}

