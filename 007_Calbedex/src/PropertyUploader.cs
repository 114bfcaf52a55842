/*
 * Backs a property-mapping web view. It opens the view with a command module bound to itself,
 * supplies the property and value lists the page shows, and writes mappings and edited values back
 * to the session's files. The shared state is the session's standardParam dictionary.
 * SubmitChanges overwrites it with the user's selection, and ApplyPendingChanges compares it
 * before and after a refresh to find which mapped properties to push to files. Two negative
 * synthetic ids stand for box name and file path; these are filled file by file rather than
 * through ApplyToAllFiles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using TalbeZa.Core.SharedCommands.MessageBoxCommands;

internal sealed class PropertyUploader : IValueSourceProvider
{
    /// <summary>
    /// Both ids are negative, so ApplyPendingChanges can tell them apart from ordinary handler ids
    /// with its item &gt; 0 test.
    /// </summary>
    private const long BoxNamePropertyId = -991L;
    private const long FilePathPropertyId = -987L;

    private readonly UploadControllerBase db;
    private readonly BoxCache service;

    public PropertyUploader(UploadControllerBase e)
    {
        db = e;
        // Each uploader gets its own BoxCache, which converts, validates and compares the property
        // dictionaries.
        service = new BoxCache();
    }

    public WebViewOptions GetValueSource()
    {
        var result = new WebViewOptions();
        result.SetTitle(ResourceStringLoader.LookupString(1372584826));
        result.SetWidth(1000);
        result.SetHeight(1200);
        result.SetMinWidth(500);
        result.SetMinHeight(600);
        // Ties the web view window to the controller's window handle.
        result.SetParentHandle(db.GetHandle());

        var baseUrl = db.GetTitle() + ResourceStringLoader.LookupString(1372529356);

        var customCommands = new List<CommandModule>
        {
            new PropertyMappingServiceCommands(this)
        };
        // The URL joins the controller title plus a fixed suffix with a fixed page path. new Uri
        // throws if the joined string is not an absolute URI.
        result.SetUrl(new Uri(string.Join(ResourceStringLoader.LookupString(1372536304), new[] { baseUrl, ResourceStringLoader.LookupString(1372584812) })).ToString());
        result.SetCommands(customCommands);
        db.AddCommands(ref customCommands);

        return result;
    }

    public List<PluginWeb_File> GetFiles()
    {
        return db.GetSession2().Files;
    }

    public List<KeyValueRpc_IdString> GetPropertyOptions()
    {
        var keyValueProperties = db.GetSession2().GetPropertyHandlers();
        var listPropertiesSelected = service.ToKeyValues(keyValueProperties);

        // In limited mode only the handler properties are offered, and both synthetic entries are
        // left out.
        if (db.HasFlag(PluginFlags.LimitedMode))
            return listPropertiesSelected;

        // The box-name entry appears only when the project supports boxes. The file-path entry is
        // added whenever the uploader is not in limited mode.
        if (db.GetProjectContext().IsBoxSupportEnabled())
        {
            listPropertiesSelected.Add(new KeyValueRpc_IdString((EntityId)BoxNamePropertyId, MessageFactory.BoxNameLabel.GetText()));
        }

        listPropertiesSelected.Add(new KeyValueRpc_IdString((EntityId)FilePathPropertyId, MessageFactory.FilePathLabel.GetText()));

        return listPropertiesSelected;
    }

    public List<KeyValueRpc_IdString> GetValueOptions()
    {
        var listProperties = new List<KeyValueRpc_IdString>();

        // In limited mode the list starts empty instead of with the loaded model names.
        if (!db.HasFlag(PluginFlags.LimitedMode))
            listProperties = BoxCache.GetListModelNameLoaded();

        if (db.GetProjectContext().IsStandalone())
            return listProperties;

        // Category ids count down from the invalid-property id, one per category. If that id were
        // -5, three categories would get -5, -6 and -7.
        var indexes = PropertyMappingHelper.GetInvalidPropertyId();
        foreach (var item in db.GetContext().GetCategoryNames())
        {
            listProperties.Add(new KeyValueRpc_IdString((EntityId)(long)indexes, item));
            indexes--;
        }

        return listProperties;
    }

    public bool ApplyPendingChanges()
    {
        if (db == null)
            return false;

        // Snapshots the dictionary, refreshes its stored last values, then snapshots again. The
        // comparison and GetChanges work on these two copies, so these three calls must stay in
        // this order.
        var jsonParamNewValueToServer_Consider = db.GetSession2().standardParam.DuplicateDictionary();
        db.GetSession2().standardParam.ToRefreshLastGuidAndLastParam();

        var jsonParamOldValueToServer_Consider = db.GetSession2().standardParam.DuplicateDictionary();
        var isCompare = service.AreEqual(jsonParamNewValueToServer_Consider, jsonParamOldValueToServer_Consider);

        // AreEqual returns true when the snapshots differ, so this returns false without writing
        // when they agree, and writes only go ahead when they differ.
        if (!isCompare)
        {
            Logger.LogDebug(ResourceStringLoader.LookupString(1372584758), null);
            return false;
        }

        // Each changed id is resolved to a handler; an id with no handler is logged and skipped.
        var commitModels = service.GetChanges(jsonParamNewValueToServer_Consider, jsonParamOldValueToServer_Consider);
        foreach (var item in commitModels)
        {
            var commitModel = db.GetSession2().FindPropertyHandler(e => (long)e.GetDefinitionId() == (long)item);

            if (commitModel == null)
            {
                Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372584681), item), null);
                continue;
            }

            // Positive ids are written to every file at once, and the two synthetic ids are
            // written file by file. Any other id that has a handler is not written here, but it
            // still reaches ApplyEditableFlags below.
            if ((long)item > 0L)
            {
                commitModel.ApplyToAllFiles(db, db.GetSession2().Files);
            }
            else if ((long)item == BoxNamePropertyId || (long)item == FilePathPropertyId)
            {
                foreach (var file in db.GetSession2().Files)
                {
                    var value = string.Empty;
                    var error = string.Empty;
                    var isExported = false;

                    if ((long)item == BoxNamePropertyId)
                    {
                        var boxData = file.BoxData;
                        // Files without box data get no box-name value and no failure log.
                        if (boxData == null)
                            continue;

                        value = boxData.BoxName;
                        isExported = commitModel.ApplyToFile(db, file, boxData.BoxName, ref error);
                    }
                    else if ((long)item == FilePathPropertyId)
                    {
                        // The path comes from the first product detail whose author equals the
                        // file's native guid. With no match, value is null, and that null is
                        // passed on to ApplyToFile.
                        value = db.GetSession2().GetProductDetails().FirstOrDefault(p => p.GetAuthor() == file.NativeFileGuid)?.GetPath();
                        isExported = commitModel.ApplyToFile(db, file, value, ref error);
                    }

                    // A failed write is logged with the handler, file, value and error, then the
                    // loop moves on. One failing file does not stop the others or change the
                    // return value.
                    if (!isExported)
                    {
                        Logger.LogDebug(ResourceStringLoader.LookupString(1372584617) + commitModel.GetHandlerName() + ResourceStringLoader.LookupString(1372584584) + file.NativeCadName + ResourceStringLoader.LookupString(1372584568) + value + ResourceStringLoader.LookupString(1372584529) + error, null);
                    }
                }
            }
        }

        // Runs once after all writes, with every changed id, including those skipped above for
        // having no handler.
        db.ApplyEditableFlags(commitModels, true);
        db.RefreshFiles();
        Logger.LogDebug(ResourceStringLoader.LookupString(1372584512), null);

        return true;
    }

    public List<KeyValueRpc_IdString> GetMappedProperties()
    {
        var dicChangedProperties = db.GetSession2().standardParam.DuplicateDictionary();
        var listFileProperties = service.ToKeyValueList(dicChangedProperties);

        return listFileProperties;
    }

    public List<KeyValueRpc_IdString> GetEmptyOptions()
    {
        // A new empty list is built on each call, so a caller that adds to it does not affect
        // later calls.
        var listFileProperties = new List<KeyValueRpc_IdString>();
        return listFileProperties;
    }

    public bool SubmitChanges(List<PluginWeb_PropertyChanges> listChanges, List<KeyValueRpc_IdString> listSelected, int reserved)
    {
        // On a validation failure the results are shown to the user and logged, and nothing is
        // written.
        if (!service.ValidateDataJson(listChanges, out var listOfResult))
        {
            ValidationLogger.Report(listOfResult, MessageBoxOptions.Ok);
            Logger.LogError(ResourceStringLoader.LookupString(1372584472), null);
            return false;
        }

        // Unless the feature flag allows invalid values, any change that fails conversion blocks
        // the whole submission. The check also converts the values inside listChanges in place,
        // and FixFileProperties later applies those converted values.
        if (!FeatureFlags.IgnoreInvalidValues())
        {
            var invalidIds = GetChangedPropertiesForApply(ref listChanges, db.GetSession2().GetFileTree().GetNodes()).ToList();

            if (invalidIds.Count != 0)
            {
                // The dialog lists the handler names for the failing ids, joined by a fixed
                // separator. Its only button has an empty click action.
                var names = db.GetSession2().GetPropertyHandlers().Where(h => invalidIds.Contains(h.GetDefinitionId())).Select(h => h.GetHandlerName());
                var message = string.Join(ResourceStringLoader.LookupString(1372535153), names);
                var okButton = new MessageBoxButton2
                {
                    Type = ButtonType.Primary,
                    Text = MessageFactory.Current2.GetText(),
                    OnClick = () => { }
                };
                DialogServiceProxy.ShowMessage(MessageFactory.InvalidValuesTitle.GetText(), message, MessageBoxButtons.Custom, () => { }, new[] { okButton });
                return false;
            }
        }

        // Stores the user's selection before any file values are written. The returned ids are the
        // properties whose mapping changed.
        var changedIds = UpdateSelectedValues(ref listSelected);

        // Passed as true to every write below.
        var shouldSave = true;
        AppUtilities.MeasureAndLog(() => { FixFileProperties(ref listChanges, shouldSave); }, ResourceStringLoader.LookupString(1372585450));

        // Flags and mapped values are reapplied only when the mapping changed, but the files are
        // refreshed in every case.
        if (changedIds.Count > 0)
        {
            db.ApplyEditableFlags(changedIds, shouldSave);
            db.ApplyPropertyValues(changedIds, shouldSave);
        }

        db.RefreshFiles();

        return true;
    }

    /// <summary>
    /// Converts each change value in place to the form its field type needs. Returns the ids whose
    /// value is null after conversion.
    /// </summary>
    private HashSet<EntityId> GetChangedPropertiesForApply(ref List<PluginWeb_PropertyChanges> listChanges, List<IFileNode> fileNodes)
    {
        var dicChangedProperties = new HashSet<EntityId>();
        var cacheBox = new Dictionary<string, IFileNode>();

        foreach (var item in listChanges)
        {
            // Changes whose text is blank are skipped and never reported.
            var changedProperties = item.Changes.Where(e => !string.IsNullOrWhiteSpace(e.ToString()));

            foreach (var itemProp in changedProperties)
            {
                var modelName = itemProp.Key.ToString();

                // Node lookups are cached by key text, and misses are cached as null, so a
                // repeated key never rescans the node list.
                if (!cacheBox.TryGetValue(modelName, out var projectModelData))
                {
                    projectModelData = fileNodes.FirstOrDefault(m => m.GetUser().ToString() == modelName);
                    cacheBox[modelName] = projectModelData;
                }

                // Keys that match no node stay unconverted and are not reported as invalid.
                if (projectModelData != null)
                {
                    var valueRPC = projectModelData.GetFieldType();

                    switch (valueRPC)
                    {
                        // Dates go through ParseDate. List values are mapped from the displayed
                        // text back to the option key, so text with no matching option becomes
                        // null. Other field types keep their value.
                        case FieldType.Date:
                            itemProp.Value = FolderPropertyMapping.ParseDate(itemProp.Value);
                            break;
                        case FieldType.List:
                            itemProp.Value = projectModelData.GetProperties().FirstOrDefault(e => e.Value == itemProp.Value as string)?.Key;
                            break;
                    }

                    // A value that was already null before conversion is reported too.
                    if (itemProp.Value == null)
                    {
                        dicChangedProperties.Add(itemProp.Key);
                    }
                }
            }
        }

        return dicChangedProperties;
    }

    private List<EntityId> UpdateSelectedValues(ref List<KeyValueRpc_IdString> listSelected)
    {
        // This copy must be taken before ToDictionaryUpdate overwrites the dictionary. Otherwise
        // the comparison would see the new selection on both sides.
        var jsonParamOldValueToServer_Consider = db.GetSession2().standardParam.DuplicateDictionary();
        var dicJsonParam_Selected = service.ToDictionary(listSelected);

        var commitValidateProperties = service.GetDifferences(jsonParamOldValueToServer_Consider, dicJsonParam_Selected);

        db.GetSession2().standardParam.ToDictionaryUpdate(dicJsonParam_Selected);

        Logger.LogDebug(ResourceStringLoader.LookupString(1372585414) + string.Join(ResourceStringLoader.LookupString(1372523730), commitValidateProperties), null);

        return commitValidateProperties;
    }

    private void FixFileProperties(ref List<PluginWeb_PropertyChanges> listChanges, bool shouldSave)
    {
        // Null or empty input writes nothing.
        if (listChanges == null || listChanges.Count <= 0)
            return;

        var fileValues = service.ToFilePropertyValues(listChanges);
        var lastFileGuid = string.Empty;

        foreach (var fileValue in fileValues)
        {
            // A true result means the value was applied, so nothing is logged.
            if (db.ApplyFileAction(fileValue.FileGuid, fileValue.KeyValueRPC_IDObject.Key, fileValue.KeyValueRPC_IDObject.Value, shouldSave))
                continue;

            // Logs a file guid once per run of consecutive failures. For example, failures for
            // files A, A, B, A log A, B, A.
            if (lastFileGuid != fileValue.FileGuid)
            {
                lastFileGuid = fileValue.FileGuid;
                Logger.LogDebug(ResourceStringLoader.LookupString(1372585388) + fileValue.FileGuid + ResourceStringLoader.LookupString(1372585302), null);
            }
        }
    }
}
