/*
 * Builds the selectable upload entries for a project-picker page and finds a previously used one.
 * It combines three remote sources: payloads fetched per release channel, issue records (linked or
 * plain), and last-used product items. FindLastUsedEntry prefers the stored product item, but
 * falls back to the workspace's selected issue when no item exists or the filter was synced at or
 * after its last use. Loaders log failures and return what they have, so callers see empty or
 * partial data. ValidateEntry decides selectability, HandleValidation turns its outcome into
 * dialogs or log lines, and OpenPage wires that into the page's selection callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.RPC.Commands;
using FluentValidation.Results;
using TalbeZa.Core.SharedCommands;

internal sealed class EntryLoader
{
    private readonly IViewHost viewHost;

    public EntryLoader(IViewHost host)
    {
        viewHost = host ?? throw new ArgumentNullException("appModel");
    }

    private IWorkspace GetWorkspace()
    {
        return viewHost.GetToolbar();
    }

    private UploadItem FindLastUsedEntry()
    {
        ProductItem productItem = GetLastUsedProductItem();
        if (productItem == null)
        {
            return FindLastSelectedEntry();
        }

        // The sync time is read before syncState is null-checked; a null filter gives no sync time.
        SyncState syncState = GetWorkspace().GetProjectData().GetFilter();
        DateTime? val = syncState?.GetSyncTime();
        // Example: a sync time of 10:05 against a LastUseDate of 10:00 gives true, so the
        // workspace selection wins over the stored product item; with no sync time the stored item
        // is kept.
        bool isNewer = val.HasValue && val.GetValueOrDefault() >= productItem.LastUseDate;
        bool hasSyncTime = syncState != null && syncState.GetSyncTime().HasValue;
        if (hasSyncTime & isNewer)
        {
            return FindLastSelectedEntry();
        }

        // The product item links to a payload when its SiteUserId equals the payload's Timestamp;
        // no match gives null rather than another fallback.
        UploadPayload val2 = LoadPayloads()?.Find((UploadPayload e) => e.Timestamp == productItem.SiteUserId);
        if (val2 == null)
        {
            return null;
        }

        UploadItem uploadItem = new UploadItem(val2);
        uploadItem.UpdateFromProductItem(productItem);
        return uploadItem;
    }

    /// <summary>
    /// Same lookup as FindLastUsedEntry, but any entry that fails ValidateEntry, including a null
    /// one, comes back as null.
    /// </summary>
    public UploadItem GetValidEntry()
    {
        UploadItem uploadItem = FindLastUsedEntry();
        if (!IsEntryValid(uploadItem))
        {
            return null;
        }

        return uploadItem;
    }

    public bool IsEntryValid(UploadItem entry)
    {
        return ValidateEntry(viewHost, entry).IsSuccess();
    }

    /// <summary>
    /// Checks run in order and the first hit decides. A missing host or entry gives Warning. A
    /// pending entry that can upload while the host cannot delete gives Failure. AcmValidator
    /// errors are wrapped via FromValidation, and otherwise the result is Success.
    /// </summary>
    public static ValidationOutcome ValidateEntry(IViewHost host, UploadItem entry)
    {
        if (host == null || entry == null)
        {
            return ValidationOutcome.Warning();
        }

        if (entry.IsPending() && !host.CanDelete() && entry.CanUpload())
        {
            return ValidationOutcome.Failure();
        }

        FluentValidation.Results.ValidationResult val = ValidatorExtensions.ValidateOne<UploadItem>(new AcmValidator(), entry);
        if (!val.IsValid)
        {
            return ValidationOutcome.FromValidation(val);
        }

        return ValidationOutcome.Success();
    }

    public List<UploadItem> LoadAllEntries()
    {
        List<ProductItem> list;
        List<UploadPayload> list2 = LoadPayloads();
        // Outside Revit, payloads whose Parts include Hidden are dropped, so the check below can
        // only be true when running under Revit.
        if (CadSession.GetProgramType() != BimSoftware.Revit)
        {
            list2 = (from e in list2
                     where !e.Parts.Contains(ApplicationCode.Hidden)
                     select e).ToList();
        }

        bool flag = list2.Exists((UploadPayload e) => e.Parts.Contains(ApplicationCode.Hidden));
        list = new List<ProductItem>();
        // Last-used product items are fetched only in that case; otherwise list stays empty and
        // the product-item loop further down does nothing.
        if (flag)
        {
            list = LoadLastUsedProductItems();
        }

        List<IIssueRecord> issues = new List<IIssueRecord>();
        List<KeyValuePair<string, IIssueRecord>> linkedIssues = LoadLinkedIssues(out var hasLoadedLinkedIssues);
        // When the provider reports linked issues as loaded, they replace the plain issue query,
        // and their keys are kept for the category lookup below.
        if (hasLoadedLinkedIssues)
        {
            linkedIssues.ForEach(delegate(KeyValuePair<string, IIssueRecord> e)
            {
                issues.Add(e.Value);
            });
        }
        else
        {
            issues = LoadIssues();
        }

        List<UploadItem> list3 = new List<UploadItem>();
        // With no issues and no product items the result is empty, even if payloads were found.
        if (issues.Count + list.Count <= 0)
        {
            return list3;
        }

        list3.AddRange(list2.Select((UploadPayload e) => new UploadItem(e)));
        foreach (IIssueRecord obj in issues)
        {
            IIssueRecord issue = obj;
            // An issue attaches to the payload entry whose Timestamp equals its assignee id;
            // otherwise it becomes a new standalone entry.
            UploadItem entry = list3.Find((UploadItem e) => e.Timestamp == issue.GetAssigneeId()) ?? new UploadItem(issue);
            entry.UpdateFromSource(issue);
            // The category is the key of the linked pair whose issue id value equals the entry's
            // Key value; a null list or no match gives an empty string.
            string category = linkedIssues?.Find((KeyValuePair<string, IIssueRecord> e) => e.Value.GetIssueId().GetValue() == entry.Key?.GetValue()).Key ?? string.Empty;
            entry.SetCategory(category);
            // The entry is appended when its FileSize is 0 or no listed entry has that FileSize
            // yet, so an entry reused from list3 with a nonzero size is not added twice.
            if (entry.FileSize == 0L || !list3.Select((UploadItem e) => e.FileSize).Contains(entry.FileSize))
            {
                list3.Add(entry);
            }
        }

        foreach (ProductItem item in list)
        {
            ProductItem productItem = item;
            // Product item values are overlaid only onto an entry already present whose Timestamp
            // equals SiteUserId; unmatched items are ignored.
            list3.Find((UploadItem e) => e.Timestamp == productItem.SiteUserId)?.UpdateFromProductItem(productItem);
        }

        // Favourites come first, because true sorts above false in descending order, and then
        // entries are ordered by FileName.
        return list3.OrderByDescending((UploadItem e) => e.IsFavorite()).ThenBy((UploadItem e) => e.FileName).ToList();
    }

    /// <summary>
    /// With no config provider the result is null and loaded is false. Any exception is logged and
    /// also yields false, which makes LoadAllEntries fall back to LoadIssues.
    /// </summary>
    private List<KeyValuePair<string, IIssueRecord>> LoadLinkedIssues(out bool loaded)
    {
        List<KeyValuePair<string, IIssueRecord>> result = null;
        bool hasLoaded = false;
        try
        {
            ConfigProvider configProvider = GetWorkspace().GetLogger();
            if (configProvider != null)
            {
                FileLogger.Info("ApplicationCommands: GetCatalog().GetProphetCommands()", null);
                result = configProvider.GetLinkedIssues(out hasLoaded);
            }
        }
        catch (Exception ex)
        {
            FileLogger.Error("Could not load Sites with 2Ds. Exception: " + ex.Message, ex);
            hasLoaded = false;
        }

        loaded = hasLoaded;
        return result;
    }

    /// <summary>
    /// Any failure (network, validation, cancellation or other) is logged and leaves an empty list,
    /// never null.
    /// </summary>
    private List<IIssueRecord> LoadIssues()
    {
        List<IIssueRecord> result = new List<IIssueRecord>();
        try
        {
            FileLogger.Info("RetrieveAccessibleSiteUsers2D", null);
            result = GetWorkspace().GetProjectData().GetIssues();
        }
        catch (XmlApiClientBase.NetworkFault ex)
        {
            FileLogger.Error("Could not load Core.Prophet.Plugins aggregated geometric entities. GlobalCatalogProxyException", ex);
        }
        catch (XmlApiClientBase.ValidationException2 ex2)
        {
            FileLogger.Error("Could not load Core.Prophet.Plugins aggregated geometric entities. MultiCatalogProxyException from GlobalCatalog", ex2);
        }
        catch (XmlApiClientBase.CancelError ex3)
        {
            FileLogger.Error("Could not load Core.Prophet.Plugins aggregated geometric entities. Request was cancelled", ex3);
        }
        catch (Exception ex4)
        {
            FileLogger.Error("Could not load Core.Prophet.Plugins aggregated geometric entities. Exception", ex4);
        }

        return result;
    }

    /// <summary>
    /// The company id is the host's root path; without workspace settings, or on any failure, the
    /// result is an empty list.
    /// </summary>
    private List<ProductItem> LoadLastUsedProductItems()
    {
        List<ProductItem> result = new List<ProductItem>();
        try
        {
            string companyId = viewHost.GetRootPath();
            IWorkspace workspace = GetWorkspace();
            ServerErrorHandler settings = workspace?.GetSettings();
            if (settings == null)
            {
                return result;
            }

            FileLogger.Info("GetLastUsedProductItems", null);
            result = settings.GetProductItems(companyId);
        }
        catch (XmlApiClientBase.NetworkFault ex)
        {
            FileLogger.Error("Could not load get the last used product items. GlobalCatalogProxyException", ex);
        }
        catch (XmlApiClientBase.ValidationException2 ex2)
        {
            FileLogger.Error("Could not load get the last used product items. MultiCatalogProxyException", ex2);
        }
        catch (XmlApiClientBase.CancelError ex3)
        {
            FileLogger.Error("Could not load get the last used product items. Request was cancelled", ex3);
        }
        catch (Exception ex4)
        {
            FileLogger.Error("Could not load get the last used product items. Exception", ex4);
        }

        return result;
    }

    /// <summary>
    /// Each release channel from the panel is queried separately, using the current program type
    /// and the channel's Key. A failing channel is logged and skipped, so results from the others
    /// are kept and the list is never null.
    /// </summary>
    private List<UploadPayload> LoadPayloads()
    {
        List<UploadPayload> list = new List<UploadPayload>();
        ReleaseChannel val = default(ReleaseChannel);
        foreach (ReleaseChannel item in viewHost.GetPanel().GetTracks())
        {
            val = item;
            try
            {
                BimSoftware val2 = CadSession.GetProgramType();
                IProjectApiService service = viewHost.GetToolbar().OpenDocument(val2, val.Key);
                FileLogger.Info("Command: GetSites()", null);
                List<UploadPayload> foundSites = service.GetAccessibleProjects();
                list.AddRange(foundSites);
            }
            catch (XmlApiClientBase.NetworkFault ex)
            {
                FileLogger.Error("Could not load get the customer's sites. GlobalCatalogProxyException", ex);
            }
            catch (XmlApiClientBase.ValidationException2 ex2)
            {
                FileLogger.Error("Could not load get the customer's sites. MultiCatalogProxyException", ex2);
            }
            catch (XmlApiClientBase.CancelError ex3)
            {
                FileLogger.Error("Could not load get the customer's sites. Request was cancelled", ex3);
            }
            catch (Exception ex4)
            {
                FileLogger.Error("Could not load get the customer's sites. Exception", ex4);
            }
        }

        return list;
    }

    public UploadItem OpenPage(IClientServiceHost serviceHost)
    {
        if (serviceHost == null)
        {
            FileLogger.Error("SaveLoadWebViewerManager is null => abort", null);
            return null;
        }

        UploadItem selectedEntry = null;
        // Only an entry passing HandleValidation is stored and followed by Start; a rejected entry
        // changes nothing and does not call Start. Start is also passed as the page's close
        // action.
        RenderOptions behaviour = CreateWebView(delegate(UploadItem entry)
        {
            if (HandleValidation(entry))
            {
                selectedEntry = entry;
                serviceHost.Start();
            }
        }, serviceHost.Start);
        IPluginContext val = serviceHost.RunCommands<RenderOptions>(behaviour);
        // A null context means the page could not be run, and the caller gets null.
        if (val == null)
        {
            FileLogger.Error("Browser Window Object is null => abort", null);
            return null;
        }

        FileLogger.Debug("SingleSignOnWindows: Call ShowDialog ", null);
        // The context is unregistered before returning; the result stays null unless the callback
        // accepted an entry.
        serviceHost.UnregisterContext(val);
        return selectedEntry;
    }

    /// <summary>
    /// Loads every entry up front, so opening the page waits for all remote calls. The page's close
    /// request calls closeWindow.
    /// </summary>
    public RenderOptions CreateWebView(Action<UploadItem> onEntrySelected, Action closeWindow)
    {
        List<UploadItem> list = LoadAllEntries();
        string companyId = viewHost.GetPanel().BuildApiUrl();
        RenderOptions renderOptions = new ProjectSelectorAdapter(onEntrySelected, list, companyId).GetRenderOptions();
        // The adapter may return null layers, so an empty list is set before the two command
        // layers are appended.
        renderOptions.SetLayers(renderOptions.GetLayers() ?? new List<PluginCommands>());
        WebViewSharedCommands webViewSharedCommands = new WebViewSharedCommands();
        webViewSharedCommands.WebViewSharedCommandsBehaviour = new ResizeBehaviour { CloseWindow = closeWindow };
        renderOptions.GetLayers().Add(webViewSharedCommands);
        renderOptions.GetLayers().Add(new SessionCommands());
        return renderOptions;
    }

    /// <summary>
    /// Only a Success outcome returns true. Failure shows a dialog built from two catalog messages
    /// joined by a space. Invalid logs the validation results, plus an error line when its text is
    /// not empty. Error logs the detail and shows the code in a dialog. Warning and any other
    /// status return false silently.
    /// </summary>
    public bool HandleValidation(UploadItem entry)
    {
        if (entry == null)
        {
            FileLogger.Warn("Selected WSS is null", null);
            return false;
        }

        FileLogger.Debug($"Selected WSS: {entry.FileName} - {entry.FileSize}", null);
        ValidationOutcome val = ValidateEntry(viewHost, entry);
        ValidationStatus status = val.GetStatus();
        switch (status)
        {
            default:
                return false;
            case ValidationStatus.Success:
                return true;
            case ValidationStatus.Failure:
                DialogOptions dialogOptions = DialogOptions.Secondary;
                dialogOptions.SetDescription(MessageCatalog.MessageTemplate081.Render() + " " + MessageCatalog.MessageTemplate082.Render());
                MessageBoxService.ShowMessage(dialogOptions);
                return false;
            case ValidationStatus.Invalid:
                ValidationMessages.LogResults(val.GetValidation(), DialogOptions.Primary);
                MessageCatalog.FormattedMessage message = new MessageCatalog.FormattedMessage(ValidationMessages.ValidationResultToString(val.GetValidation()), Array.Empty<object>());
                if (!message.IsEmpty())
                {
                    FileLogger.Error(message.ToText(), null);
                }

                return false;
            case ValidationStatus.Error:
                FileLogger.Error(val.GetDetail(), null);
                DialogOptions dialogOptions2 = DialogOptions.Primary;
                dialogOptions2.SetDescription(val.GetCode());
                MessageBoxService.ShowMessage(dialogOptions2);
                return false;
            case ValidationStatus.Warning:
                return false;
        }
    }

    /// <summary>
    /// The selected issue is matched to a payload whose FileSize equals the issue's parent id; a
    /// missing issue or payload yields null.
    /// </summary>
    private UploadItem FindLastSelectedEntry()
    {
        IIssueRecord selectedIssue = FetchSelectedIssue();
        if (selectedIssue == null)
        {
            return null;
        }

        UploadPayload val = LoadPayloads()?.Find((UploadPayload payload) => payload.FileSize == selectedIssue.GetParentId());
        if (val == null)
        {
            return null;
        }

        UploadItem uploadItem = new UploadItem(val);
        uploadItem.UpdateFromSource(selectedIssue);
        return uploadItem;
    }

    /// <summary>
    /// Exceptions from GetSelectedIssue are logged and turned into null; the workspace and
    /// project-data lookups run before the try and are not caught here.
    /// </summary>
    private IIssueRecord FetchSelectedIssue()
    {
        IProjectDataSource val = GetWorkspace().GetProjectData();
        FileLogger.Debug(MethodBase.GetCurrentMethod()?.Name + ".GetLastUsedSite2D", null);
        try
        {
            IIssueRecord val2 = val.GetSelectedIssue();
            FileLogger.Debug(MethodBase.GetCurrentMethod()?.Name + ".GetLastUsedSite2D returned: " + (val2 != null ? val2.ToSiteText() : null), null);
            return val2;
        }
        catch (Exception ex)
        {
            FileLogger.Error("Could not load get the last used 2D site.", ex);
        }

        return null;
    }

    /// <summary>
    /// Looks up the product item stored under the host's root path; missing settings or any
    /// exception give null, which sends FindLastUsedEntry down the selected-issue path.
    /// </summary>
    private ProductItem GetLastUsedProductItem()
    {
        try
        {
            return GetWorkspace().GetSettings()?.GetProductItem(viewHost.GetRootPath());
        }
        catch (Exception ex)
        {
            FileLogger.Error("Could not load get the last used product item.", ex);
        }

        return null;
    }
}
