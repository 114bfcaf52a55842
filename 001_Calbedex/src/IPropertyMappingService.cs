/*
 * Answers the property-mapping window's RPC calls using the shared UploadCoordinator.
 * GetRevisionInfo builds the window's view settings and registers its commands. The key-list
 * methods combine mapped columns with two fixed negative keys, one for box name and one for
 * drawing. UploadFiles reloads the stored mapping and reapplies values for changed keys.
 * SaveProperties validates edits, stores the new column mapping, writes per-file values and
 * refreshes files and drawings for the keys the mapping comparison reports; both mutating paths
 * read and write the mapping held by the coordinator's uploaded-files object and end with a
 * repaint.
 */
using System;
using System.Collections.Generic;
using FluentValidation.Results;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Calbedex.Plugins.Core.RPC;

internal sealed class IPropertyMappingService : IRevisionProvider
    {
    #region Variables - Private Readonly

    /// <summary>
    /// These are negative marker keys for the box-name and drawing pseudo-properties; UploadFiles
    /// treats positive keys as regular properties and handles only these two non-positive keys file
    /// by file.
    /// </summary>
    private const long BoxNameKey = -991L;
    private const long DrawingKey = -987L;

    /// <summary>
    /// All uploaded-file and mapping state is read and written through this coordinator.
    /// </summary>
    private readonly UploadCoordinator cor;
    private readonly PropertyRpcMapper rpcMapper;

    #endregion Variables - Private Readonly

    #region Constructors

    public IPropertyMappingService(UploadCoordinator core)
        {
        cor = core;
        rpcMapper = new PropertyRpcMapper();
        }

    #endregion Constructors

    #region Methods

    public ViewSettings GetRevisionInfo()
        {
        var myParams = new ViewSettings();
        myParams.SetTitle(StringResolver.Resolve(539565752));
        myParams.SetWidth(1000);
        myParams.SetLeft(1200);
        myParams.SetHeight(500);
        myParams.SetTop(600);
        string baseAddress = cor.GetDescription() + StringResolver.Resolve(539597057);
        List<PluginCommands> commands = new List<PluginCommands>();
        commands.Add(new PropertyMappingServiceCommands(this));

        // The notes value joins the coordinator description plus a suffix with a further segment
        // and parses it as a Uri; the Uri constructor throws if the joined string is not an
        // absolute URI.
        myParams.SetNotes(
            new Uri(string.Join(StringResolver.Resolve(539594735),
                new string[] { baseAddress, StringResolver.Resolve(539565730) })).ToString());
        myParams.SetItems(commands);
        cor.RegisterCommands(ref commands);

        return myParams;
        }

    public List<PluginWeb_File> GetFiles()
        {
        return cor.GetUploadedFiles().allFilesInProject;
        }

    public List<KeyValueRPC_IDString> GetPropertyKeys()
        {
        List<FileUploadHandler> handlers = cor.GetUploadedFiles().GetFileHandlers();
        var listFinal = rpcMapper.MapColumns(handlers);
        // The box-name key is offered only in the advanced setting, while the drawing key is
        // always appended after the mapped columns.
        if (cor.GetViewState().IsAdvancedSetting())
            {
            listFinal.Add(new KeyValueRPC_IDString
                {
                Key = (EntityId)BoxNameKey,
                Value = Localizer.Translate(StringResolver.Resolve(539565820))
                });
            }
        listFinal.Add(new KeyValueRPC_IDString
            {
            Key = (EntityId)DrawingKey,
            Value = Localizer.Translate(StringResolver.Resolve(539565805))
            });

        return listFinal;
        }

    public List<KeyValueRPC_IDString> GetDrawingKeys()
        {
        var listFinal = PropertyRpcMapper.GetFixedKeyValues();
        // With the advanced non-autofill setting on, only the fixed key values are returned.
        if (cor.GetViewState().IsAdvancedSettingNonAutofillColumns())
            {
            return listFinal;
            }

        // Each non-autofilled header gets a key counting down from the minimum property index; a
        // minimum of -5 with three headers yields keys -5, -6 and -7.
        int currentIndex = FileMappingResolver.GetMinimumPropertyIndex();
        foreach (string headerName in cor.GetMappingCollection().GetHeaderNamesOfNonAutofilledColumns())
            {
            listFinal.Add(new KeyValueRPC_IDString { Key = (EntityId)currentIndex, Value = headerName });
            currentIndex--;
            }

        return listFinal;
        }

    public bool UploadFiles()
        {
        if (cor == null)
            {
            return false;
            }
        Dictionary<string, string> previousMapping = cor.GetUploadedFiles().PropertyMapping.GetPropertyMapping();
        // The mapping is snapshotted, reloaded and compared; AreEqual returns true when the two
        // differ, so if the reload left it unchanged, nothing is applied and false is returned.
        cor.GetUploadedFiles().PropertyMapping.Reload();
        Dictionary<string, string> currentMapping = cor.GetUploadedFiles().PropertyMapping.GetPropertyMapping();
        if (!rpcMapper.AreEqual(previousMapping, currentMapping))
            {
            FileLogger.Info(StringResolver.Resolve(539565786), null);
            return false;
            }

        // Each changed key is matched to the handler whose property definition has the same
        // numeric value; keys without a handler are logged and skipped.
        foreach (EntityId changedKey in rpcMapper.GetChangedKeys(previousMapping, currentMapping))
            {
            FileUploadHandler handler = cor.GetUploadedFiles()
                .FindHandler(h => (long)h.PropertyDefinition() == (long)changedKey);
            if (handler == null)
                {
                FileLogger.Info(string.Format(StringResolver.Resolve(539565573), changedKey), null);
                continue;
                }

            // Positive keys are applied to all project files in one handler call; the two marker
            // keys are applied file by file, and any other non-positive key is left untouched.
            if ((long)changedKey > 0L)
                {
                handler.ApplyToFiles(cor, cor.GetUploadedFiles().allFilesInProject);
                }
            else if ((long)changedKey == BoxNameKey || (long)changedKey == DrawingKey)
                {
                foreach (PluginWeb_File file in cor.GetUploadedFiles().allFilesInProject)
                    {
                    string displayValue = string.Empty;
                    string errorMessage = string.Empty;
                    bool isApplied;
                    if ((long)changedKey == BoxNameKey)
                        {
                        PluginWeb_BoxData boxData = file.BoxData;
                        // Files without box data are skipped for the box-name key, but for the
                        // drawing key they fall through to the branch that applies null.
                        if (boxData == null)
                            {
                            continue;
                            }
                        displayValue = boxData.BoxName;
                        isApplied = handler.TryApplyValue(cor, file, boxData.BoxName, ref errorMessage);
                        }
                    else if (file.BoxData?.DrawingExternalId != null)
                        {
                        // If the drawing id is not in the lookup, TryGetValue sets displayValue to
                        // null, so null is applied and appears in any failure log.
                        cor.GetUploadedFiles().GetDrawingNamesById()
                            .TryGetValue(file.BoxData.DrawingExternalId, out displayValue);
                        isApplied = handler.TryApplyValue(cor, file, displayValue, ref errorMessage);
                        }
                    else
                        {
                        isApplied = handler.TryApplyValue(cor, file, null, ref errorMessage);
                        }

                    // A failed application is only logged; the loop continues and the method still
                    // returns true.
                    if (!isApplied)
                        {
                        FileLogger.Info(StringResolver.Resolve(539565637) + handler.GetDisplayName() +
                                    StringResolver.Resolve(539565476) + file.NativeCadName +
                                    StringResolver.Resolve(539565460) + displayValue +
                                    StringResolver.Resolve(539565565) + errorMessage, null);
                        }
                    }
                }
            }

        // The repaint runs once after all keys, even when no key had a handler.
        cor.paintEverything();
        FileLogger.Info(StringResolver.Resolve(539565548), null);
        return true;
        }

    public List<KeyValueRPC_IDString> GetMappings()
        {
        Dictionary<string, string> currentMapping = cor.GetUploadedFiles().PropertyMapping.GetPropertyMapping();
        return rpcMapper.ConvertToKeyValues(currentMapping);
        }

    public List<KeyValueRPC_IDString> GetEmptyMappings()
        {
        return new List<KeyValueRPC_IDString>();
        }

    public bool SaveProperties(List<PluginWeb_PropertyChanges> propertyChanges, List<KeyValueRPC_IDString> columns,
        int requestIndex)
        {
        List<ValidationResult> validationResults;
        // On validation failure the results are shown to the user and nothing in the mapping or
        // files is changed.
        if (!rpcMapper.ValidateChanges(propertyChanges, out validationResults))
            {
            ValidationReporter.Report(validationResults, MessageBoxPreset.Affirmative);
            FileLogger.Error(StringResolver.Resolve(539565364), null);
            return false;
            }

        List<EntityId> missingKeys = UpdateMapping(ref columns);
        bool promtedToApplyToAll = true;
        // The per-file assignments run inside a timing wrapper that logs their duration under a
        // resolved label.
        AppUtilities.TimeAndLog(() => ApplyChangesIntoMappingInterface(ref propertyChanges, promtedToApplyToAll),
            StringResolver.Resolve(539565318));
        // Files and drawings are refreshed only for keys found by the mapping comparison; the
        // repaint happens in either case.
        if (missingKeys.Count > 0)
            {
            cor.UpdateFilesForKeys(missingKeys, promtedToApplyToAll);
            cor.UpdateDrawingsForKeys(missingKeys, promtedToApplyToAll);
            }

        cor.paintEverything();
        return true;
        }

    private List<EntityId> UpdateMapping(ref List<KeyValueRPC_IDString> columns)
        {
        Dictionary<string, string> previousMapping = cor.GetUploadedFiles().PropertyMapping.GetPropertyMapping();
        Dictionary<string, string> newMapping = rpcMapper.ConvertToDictionary(columns);
        // The comparison must run before SetPropertyMapping, because that call overwrites the
        // previous mapping it reads.
        List<EntityId> missingKeys = rpcMapper.FindMissingKeys(previousMapping, newMapping);
        cor.GetUploadedFiles().PropertyMapping.SetPropertyMapping(newMapping);
        FileLogger.Info(StringResolver.Resolve(539565418) + string.Join(StringResolver.Resolve(539609530), missingKeys),
            null);
        return missingKeys;
        }

    private void ApplyChangesIntoMappingInterface(ref List<PluginWeb_PropertyChanges> propertyDiff,
        bool promtedToApplyToAll)
        {
        // A null or empty change list leaves all files untouched.
        if (propertyDiff == null || propertyDiff.Count <= 0)
            {
            return;
            }

        // The changes are expanded into separate assignments, each naming one file, one key and
        // one value.
        List<PropertyValueForFile> flatAssignments = rpcMapper.BuildPropertyValues(propertyDiff);

        string lastProblematicFile = string.Empty;
        foreach (var assignment in flatAssignments)
            {
            if (cor.AssignPropertyToFile(assignment.FileGuid, assignment.KeyValueRPC_IDObject.Key,
                    assignment.KeyValueRPC_IDObject.Value, promtedToApplyToAll))
                {
                continue;
                }

            // Only consecutive failures for the same file collapse into one log line; failures for
            // files A, A, B, A produce three entries.
            if (lastProblematicFile != assignment.FileGuid)
                {
                lastProblematicFile = assignment.FileGuid;
                FileLogger.Info(StringResolver.Resolve(539565376) + assignment.FileGuid + StringResolver.Resolve(539565306),
                    null);
                }
            }
        }

    #endregion Methods
    }
