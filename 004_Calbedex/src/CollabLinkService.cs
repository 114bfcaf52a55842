/*
 * Keeps a dictionary of linked files keyed by FileKey, filled by LoadLinkedFiles from the account
 * client's project list. TryGetLinkedFile and the GetLinked* methods only see items that an
 * earlier GetLinkedFiles or GetAccessibleLinkedFiles call loaded. GetAccessibleLinkedFiles fetches
 * file entries, refreshes the cache, and keeps only entries whose key is found there. Each
 * GetLinked* method looks up a cached item, asks it to load one kind of content, and logs any
 * failure message. OpenCollabPage builds a collaboration address and shows it in a new browser
 * session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Collab.SharedModels.Frontend;

public abstract class CollabLinkService : CollabPanelBase
{
    protected IAccountService linkedFileClient;

    /// <summary>
    /// Entries are added or overwritten but never removed here, so an item stays cached after a
    /// later project list no longer contains it.
    /// </summary>
    private readonly Dictionary<FileKey, CacheItem> cachedItems = new Dictionary<FileKey, CacheItem>();

    protected override void AddCollabCommands(ref List<CommandModuleBase> results)
    {
        results.Add(new CollabSharedModelsCommands(this));
    }

    /// <summary>
    /// Succeeds only for keys cached by a prior load; on a miss documentInfo is left as the
    /// dictionary's default, null.
    /// </summary>
    public OperationResult TryGetLinkedFile(FileKey documentInfoId, out CacheItem documentInfo)
    {
        if (cachedItems.TryGetValue(documentInfoId, out documentInfo))
        {
            return OperationResult.Ok();
        }

        return OperationResult.Fail("Selected document not found");
    }

    /// <summary>
    /// On a successful fetch every returned item is stored under its document key, and the original
    /// result is passed back unchanged.
    /// </summary>
    private HostResult<List<CacheItem>> LoadLinkedFiles()
    {
        if (linkedFileClient == null)
        {
            return HostResult<List<CacheItem>>.Failure("Model settings are invalid.");
        }

        HostResult<List<CacheItem>> result = linkedFileClient.GetProjects();
        if (!result.IsSuccess())
        {
            return HostResult<List<CacheItem>>.Failure("Refresh the linked files and try again.");
        }

        // If two items share a key, the one later in the list replaces the earlier one.
        foreach (CacheItem item in result.GetValue())
        {
            cachedItems[item.GetDocumentInfo().GetKey()] = item;
        }

        return result;
    }

    public HostResult<List<PluginWeb_LinkedFile>> GetLinkedFiles()
    {
        HostResult<List<CacheItem>> result = LoadLinkedFiles();
        if (!result.IsSuccess())
        {
            return HostResult<List<PluginWeb_LinkedFile>>.Failure(StringTable.Get(-1170369563));
        }

        // Each cached item is wrapped in a PluginWeb_LinkedFile, and the cast turns the list into
        // a HostResult.
        return (HostResult<List<PluginWeb_LinkedFile>>)result.GetValue().Select(delegate (CacheItem d)
        {
            PluginWeb_LinkedFile linkedFile = new PluginWeb_LinkedFile(d);
            return linkedFile;
        }).ToList();
    }

    public HostResult<List<PluginWeb_LinkedFile>> GetAccessibleLinkedFiles()
    {
        // If linkedFileClient is null, result is null and the comparison below is not true, so
        // execution continues with null lists.
        HostResult<List<CacheEntry>> result = linkedFileClient?.GetFileEntries();
        if (result?.IsSuccess() == false)
        {
            return HostResult<List<PluginWeb_LinkedFile>>.Failure("Refresh the linked file and try again.");
        }

        // Called to refresh the cache before entries are resolved; its result isn't checked, so on
        // failure entries resolve only against items cached earlier.
        LoadLinkedFiles();
        // Entries whose key is not in the cache are dropped rather than reported.
        List<CacheItem> accessibleItems = result?.GetValue()
            .Select(new Func<CacheEntry, (OperationResult success, CacheItem documentInfo)>(ResolveEntry))
            .Where(e => e.success.Success)
            .Select(e => e.documentInfo)
            .ToList();
        List<PluginWeb_LinkedFile> linkedFiles = accessibleItems?.Select((CacheItem d) => new PluginWeb_LinkedFile(d)).ToList();
        return (HostResult<List<PluginWeb_LinkedFile>>)linkedFiles;
    }

    public void OpenCollabPage()
    {
        DiagnosticLogger.LogInfo("Opening Collaboration Hub", null);
        IDownloadHost host = new IDownloadHost(this);
        BrowserWindow browserWindow = host.CreateBrowserWindow();
        string str = GetWebBaseUrl() + "/collaboration";
        // Current project may be null, giving a null id, which string.Join writes as an empty
        // string.
        long? num = GetContext().GetAccount().GetCurrentProject()?.Id;
        string text = string.Join(StringTable.Get(-1170371284), str, num, "/models");
        browserWindow.Navigate(new Uri(text).ToString());
        IClientSession session = GetHost().CreateSession<BrowserWindow>(browserWindow);
        GetHost().ShowSession(session);
    }

    public ModelLink GetLinkedModel(FileKey documentId)
    {
        // Starts as a failure so that a cache miss returns a failed link and its message is
        // logged.
        ModelLink link = new ModelLink(documentId, success: false);
        CacheItem val;
        OperationResult flag = TryGetLinkedFile(documentId, out val);
        if (flag.Success)
        {
            link = val.LoadModel();
        }

        if (!link.Success)
        {
            DiagnosticLogger.LogError(link.Message, null);
        }

        return link;
    }

    public ModelLink GetLinkedDrawing(FileKey documentId)
    {
        ModelLink link = new ModelLink(documentId, success: false);
        CacheItem val;
        OperationResult flag = TryGetLinkedFile(documentId, out val);
        if (flag.Success)
        {
            link = val.LoadDrawing();
        }

        if (!link.Success)
        {
            DiagnosticLogger.LogError(link.Message, null);
        }

        return link;
    }

    public ModelLink GetLinkedDocument(FileKey documentId)
    {
        ModelLink link = new ModelLink(documentId, success: false);
        CacheItem val;
        OperationResult flag = TryGetLinkedFile(documentId, out val);
        if (flag.Success)
        {
            // An unsupported target returns at once with its own message and isn't logged.
            if (!val.GetTarget().IsSupported())
            {
                return new ModelLink(documentId, success: false, "Unhandled target installation - update the model settings to match.");
            }

            link = val.LoadDocument();
        }

        if (!link.Success)
        {
            DiagnosticLogger.LogError(link.Message, null);
        }

        return link;
    }

    public ModelLink GetLinkedSheet(FileKey documentId)
    {
        ModelLink link = new ModelLink(documentId, success: false);
        CacheItem val;
        OperationResult flag = TryGetLinkedFile(documentId, out val);
        if (flag.Success)
        {
            link = val.LoadSheet();
        }

        if (!link.Success)
        {
            DiagnosticLogger.LogError(link.Message, null);
        }

        return link;
    }

    /// <summary>
    /// Adapts TryGetLinkedFile's out parameter into a tuple so it can be used inside the LINQ
    /// chain.
    /// </summary>
    private (OperationResult success, CacheItem documentInfo) ResolveEntry(CacheEntry f)
    {
        CacheItem documentInfo;
        OperationResult success = TryGetLinkedFile(f.GetKey(), out documentInfo);
        return (success, documentInfo);
    }
}
