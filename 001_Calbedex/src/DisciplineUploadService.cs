/*
 * DisciplineUploadService uses an UploadCoordinator to describe its view, supply key/value option
 * lists, and save discipline and sub-discipline choices onto drawing files. GetRevisionInfo builds
 * fixed window settings and registers this service's command set with the coordinator. The
 * Get*KeyValues methods read the current selection from the coordinator's settings view model and
 * turn it into pairs keyed by DisciplineKeys.Id and SubDisciplineKeys.Id. SaveDisciplineSelection
 * clears the service, then queues one value per drawing for each of the two keys through
 * FormatAndSave, which requests a conflict check for its key, and finally raises saving of the
 * queued changes.
 */
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using FluentValidation.Results;
using System;
using System.Collections.Generic;
using System.Linq;
using KeyValueRPC_IDString = Calbedex.Plugins.Core.RPC.KeyValueRPC_IDString;

sealed class DisciplineUploadService : IRevisionProvider
{
    /// <summary>
    /// Holds the coordinator passed to the constructor; every method except GetDefaultKeyValues and
    /// NotEmptyAction reaches settings, files or document data through it.
    /// </summary>
    private readonly UploadCoordinator m_ExternalEvent;
    private readonly KeyValueResolver m_KeyValueResolver;
    public DisciplineUploadService(UploadCoordinator dialog)
    {
        m_ExternalEvent = dialog;
        m_KeyValueResolver = new KeyValueResolver();
    }

    /// <summary>
    /// Builds a 1000 by 500 window placed at left 1200 and top 600, with the title, base address
    /// and notes path taken from resolved strings.
    /// </summary>
    public ViewSettings GetRevisionInfo()
    {
        ViewSettings settings = new ViewSettings();
        settings.SetTitle(StringResolver.Resolve(539564261));
        settings.SetWidth(1000);
        settings.SetLeft(1200);
        settings.SetHeight(500);
        settings.SetTop(600);
        string baseUrl = m_ExternalEvent.GetDescription() + StringResolver.Resolve(539597057);
        List<PluginCommands> cmds = new List<PluginCommands>
        {
            new DisciplineMappingServiceCommands(this),
        };
        // The base address and path are joined with a resolved separator and parsed by Uri, which
        // throws if the joined text is not an absolute URI.
        settings.SetNotes(new Uri(string.Join(StringResolver.Resolve(539594735), new string[] { baseUrl, StringResolver.Resolve(539564237) })).ToString());
        settings.SetItems(cmds);
        // SetItems already holds the list at this point; cmds is passed by ref, so the coordinator
        // can add to it or assign a new list to the local variable.
        m_ExternalEvent.RegisterCommands(ref cmds);
        return settings;
    }

    public PluginWeb_DisciplineSelection GetDisciplineSelection()
    {
        // Returns what GetSegregator gives; every caller in this class treats the result as
        // possibly null.
        return m_ExternalEvent.GetSettingsVM().Service.GetSegregator(); //Get Current selected Configurations
    }

    public List<PluginWeb_File> GetDrawingFiles()
    {
        // Keeps only files whose IsDrawing returns true.
        return m_ExternalEvent.GetSettingsVM().FindAllFiles((_file)=>{
            return _file.IsDrawing();
        });
    }

    /// <summary>
    /// Returns the same two pairs every time, one for each key with its display name, without
    /// reading the current selection.
    /// </summary>
    public List<KeyValueRPC_IDString> GetDefaultKeyValues()
    {
        return new List<KeyValueRPC_IDString>
        {
            new KeyValueRPC_IDString
            {
                Key = (EntityId)(long)DisciplineKeys.Id,
                Value = DisciplineKeys.GetDisplayName()
            },
            new KeyValueRPC_IDString
            {
                Key = (EntityId)(long)SubDisciplineKeys.Id,
                Value = SubDisciplineKeys.GetDisplayName()
            },
        };
    }

    /// <summary>
    /// The first entry uses key -1 and the resolved marker label that GetDisciplineKeyValues and
    /// NotEmptyAction also compare against; with no headers the list holds only this entry.
    /// </summary>
    public List<KeyValueRPC_IDString> GetCodeOptions()
    {
        List<KeyValueRPC_IDString> ddd = new List<KeyValueRPC_IDString>();
        ddd.Add(new KeyValueRPC_IDString()
        {
            Key = (EntityId)(-1L),
            Value = StringResolver.Resolve(539564280)
        });

        List<string> headers = m_ExternalEvent.GetDocUtils().GetCustomParameterTyped();

        // Keys count down from the minimum property index, one per header; for example, if it
        // returned -100, headers A, B and C would get keys -100, -101 and -102.
        int Id = FileMappingResolver.GetMinimumPropertyIndex();
        foreach (string t in headers)
        {
            ddd.Add(new KeyValueRPC_IDString()
            {
                Key = (EntityId)(long)Id,
                Value = t
            });

            Id--;
        }

        return ddd;
    }

    /// <summary>
    /// Per key, a non-empty selected value wins, otherwise the constant flag adds the marker label
    /// in its place, and with neither no entry is added; the result has zero to two items and is
    /// empty when there is no selection.
    /// </summary>
    public List<KeyValueRPC_IDString> GetDisciplineKeyValues()
    {
        List<KeyValueRPC_IDString> ddd = new List<KeyValueRPC_IDString>();
        PluginWeb_DisciplineSelection pluginWeb_DisciplineSelection = GetDisciplineSelection();
        if (pluginWeb_DisciplineSelection != null)
        {
            if (!string.IsNullOrEmpty(pluginWeb_DisciplineSelection.Discipline))
            {
                ddd.Add(new KeyValueRPC_IDString()
                {
                    Key = (EntityId)(long)DisciplineKeys.Id,
                    Value = pluginWeb_DisciplineSelection.Discipline
                });
            }
            else if (pluginWeb_DisciplineSelection.ConstantDiscipline)
            {
                ddd.Add(new KeyValueRPC_IDString()
                {
                    Key = (EntityId)(long)DisciplineKeys.Id,
                    Value = StringResolver.Resolve(539564280)
                });
            }

            if (!string.IsNullOrEmpty(pluginWeb_DisciplineSelection.SubDiscipline))
            {
                ddd.Add(new KeyValueRPC_IDString()
                {
                    Key = (EntityId)(long)SubDisciplineKeys.Id,
                    Value = pluginWeb_DisciplineSelection.SubDiscipline
                });
            }
            else if (pluginWeb_DisciplineSelection.ConstantSubDiscipline)
            {
                ddd.Add(new KeyValueRPC_IDString()
                {
                    Key = (EntityId)(long)SubDisciplineKeys.Id,
                    Value = StringResolver.Resolve(539564280)
                });
            }
        }
        return ddd;
    }
    /// <summary>
    /// Adds an entry only for keys flagged constant and turns a null constant value into an empty
    /// string; the selected Discipline text is not used here.
    /// </summary>
    public List<KeyValueRPC_IDString> GetConstantKeyValues()
    {
        List<KeyValueRPC_IDString> ddd = new List<KeyValueRPC_IDString>();
        PluginWeb_DisciplineSelection pluginWeb_DisciplineSelection = GetDisciplineSelection();
        if (pluginWeb_DisciplineSelection != null)
        {
            if (pluginWeb_DisciplineSelection.ConstantDiscipline)
            {
                ddd.Add(new KeyValueRPC_IDString()
                {
                    Key = (EntityId)(long)DisciplineKeys.Id,
                    Value = pluginWeb_DisciplineSelection.ConstantValueDiscipline ?? string.Empty
                });
            }

            if (pluginWeb_DisciplineSelection.ConstantSubDiscipline)
            {
                ddd.Add(new KeyValueRPC_IDString()
                {
                    Key = (EntityId)(long)SubDisciplineKeys.Id,
                    Value = pluginWeb_DisciplineSelection.ConstantValueSubDiscipline ?? string.Empty
                });
            }
        }
        return ddd;
    }

    /// <summary>
    /// The emptiness rule runs first; on failure it sets error and shows a negative message, while
    /// a validator failure is only reported and leaves error empty.
    /// </summary>
    bool ValidateSelection(List<PluginWeb_PropertyChanges> Changes, List<KeyValueRPC_IDString> Keyvalues, out string error)
    {
        error = string.Empty;
        if (!NotEmptyAction(Changes, Keyvalues))
        {
            error = StringResolver.Resolve(539564103);
            MessageBoxPreset packet = MessageBoxPreset.Negative;
            packet.SetDetail(ErrorCatalog.FillOrRemoveSelections.GetText());
            StoreGateway.ShowMessage(packet);
            return false;
        }

        List<ValidationResult> validateResult = ValidationExtensions2.ValidateEach<PluginWeb_PropertyChanges>(new PropertyChangesValidator(), Changes);
        bool isValid = !ValidationExtensions2.AnyInvalid(validateResult);
        if (!isValid)
        {
            ValidationReporter.Report(validateResult, MessageBoxPreset.Affirmative);
        }
        return isValid;
    }

    /// <summary>
    /// For each drawing in FileCache, queues one change for PropertyType: defaultValue when
    /// non-null, even if empty, otherwise the existing value looked up by the drawing's
    /// NativeFileGuid, otherwise an empty string.
    /// </summary>
    private void FormatAndSave(string Valid, int PropertyType, string defaultValue, bool needDefaultValue)
    {
        Dictionary<string, string> defaultvalues = null;
        //Find drawings
        IEnumerable<string> lstPropChange = m_ExternalEvent.GetSettingsVM().FileCache.Where(p => (p.IsDrawing())).Select(t => t.NativeFileGuid);
        // The existing values are fetched once, keyed by Valid, before looping over the drawings.
        defaultvalues = m_ExternalEvent.GetDocUtils().GetExistingInformation(Valid);
        foreach (string globalIdStr in lstPropChange)
        {
            string stringToSet = string.Empty;
            if (defaultValue != null)
            {
                stringToSet = defaultValue;
            }
            else
            {
                if (defaultvalues.TryGetValue(globalIdStr, out string temp))
                {
                    stringToSet = temp;
                }
            }
            m_ExternalEvent.AddModelChanges(new List<string>() { globalIdStr }, (EntityId)(long)PropertyType, stringToSet, needDefaultValue);
        }
        // The conflict check runs once per property, after all drawings for it have been queued.
        m_ExternalEvent.RaiseCheckConflicts((EntityId)(long)PropertyType);
    }

    public bool SaveDisciplineSelection()
    {
        if (m_ExternalEvent == null)
        {
            return false;
        }

        // The service is cleared before the selection is checked, so a null selection still clears
        // it and then returns false.
        m_ExternalEvent.GetSettingsVM().Service.ClearAll();
        // Checked for null here, like the Get*KeyValues methods.
        PluginWeb_DisciplineSelection temp = GetDisciplineSelection();
        if (temp == null)
        {
            return false;
        }

        // The constant value goes in as defaultValue, so when it is set it replaces every
        // drawing's existing value; when null, each drawing keeps the value found under the
        // selected name.
        FormatAndSave(temp.Discipline, DisciplineKeys.Id, temp.ConstantValueDiscipline, true);
        FormatAndSave(temp.SubDiscipline, SubDisciplineKeys.Id, temp.ConstantValueSubDiscipline, true);

        // Saving is raised once, after both properties have been queued and checked.
        m_ExternalEvent.RaiseSaveModelChanges();
        return true;
    }
    /// <summary>
    /// Returns true when there are no changes or no key carries the marker label; for example, a
    /// discipline key marked this way whose entry in the first change is empty makes it return
    /// false.
    /// </summary>
    bool NotEmptyAction(List<PluginWeb_PropertyChanges> Changes, List<KeyValueRPC_IDString> Keyvalues)
    {
        if (Changes == null || Changes.Count <= 0)
        {
            return true;
        }
        List<KeyValueRPC_IDString> selectedKeyValue = Keyvalues.FindAll((_kvp) => { return _kvp.Value == StringResolver.Resolve(539564280); });
        if (selectedKeyValue.Count <= 0)
        {
            return true;
        }

        foreach (EntityId t in selectedKeyValue.Select(_kvp => _kvp.Key))
        {
            // Only Changes[0] is inspected; a marked key missing from it passes, and
            // Convert.ToString turns a null value into an empty string, which fails.
            KeyValueRPC_IDObject needs = Changes[0].Changes.Find((_kv) => { return (long)_kv.Key == (long)t; });
            if ((needs != null) && (string.IsNullOrEmpty(Convert.ToString(needs.Value))))
            {
                return false;
            }
        }
        return true;
    }
}
