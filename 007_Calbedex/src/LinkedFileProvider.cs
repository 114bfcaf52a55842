/*
 * Abstract upload plugin that keeps a dictionary of shared file versions keyed by GuidIdentifier
 * and serves lookups from it. RefreshCache fills the dictionary from apiClient.ListVersions.
 * GetLinkedFiles and GetFilteredLinkedFiles call RefreshCache and then map the results to
 * PluginWeb_LinkedFile. The Get*File methods read only the cache, so an id is found only after one
 * of those listing calls has refreshed it. OpenLinkedFileUrl builds a web view URL for the current
 * session's project.
 */
using Calbedex.Plugins.Core.Collab.SharedModels.Frontend;
using System;
using System.Collections.Generic;
using System.Linq;

public abstract class LinkedFileProvider : UploadPluginBase
{
    /// <summary>
    /// No code here assigns this field. While it is null, RefreshCache fails with a message and
    /// GetFilteredLinkedFiles returns null.
    /// </summary>
    protected IDataGateway? apiClient;

    /// <summary>
    /// Keyed by Current().Document() of each version. Entries are added or overwritten here but
    /// never removed, so a file dropped from the server stays cached.
    /// </summary>
    private readonly Dictionary<GuidIdentifier, VersionedElementInfo> cache = new();

    /// <summary>
    /// Override this method to provide your commands to the framework.
    /// </summary>
    protected override void AddCommands2(ref List<CommandModule> commands)
    {
        commands.Add(new CollabSharedModelsCommands(this));
    }

    /// <summary>
    /// Tries to get the cached entry of a specific shared file.
    /// </summary>
    public ValidationResult2 GetLinkedFileResult(GuidIdentifier modelId, out VersionedElementInfo output)
    {
        // On a miss, output is left at its default value and a failure is returned. No refresh
        // happens here.
        if (!cache.TryGetValue(modelId, out output))
        {
            return ValidationResult2.Failure("No matching model was found.");
        }

        return ValidationResult2.Success();
    }

    private Tracked<List<VersionedElementInfo>> RefreshCache()
    {
        if (apiClient == null)
        {
            return Tracked<List<VersionedElementInfo>>.Create("No shared folders API");
        }

        Tracked<List<VersionedElementInfo>> sharedIFCFromCollabResult = apiClient.ListVersions();
        if (!sharedIFCFromCollabResult.ReadFlag())
        {
            return Tracked<List<VersionedElementInfo>>.Create("Couldn't load sharedIFC from collab.");
        }

        foreach (VersionedElementInfo sharedModel in sharedIFCFromCollabResult.GetValue())
        {
            // If two listed versions share a document id, the later one replaces the earlier one.
            cache[sharedModel.Current().Document()] = sharedModel;
        }

        return sharedIFCFromCollabResult;
    }

    /// <summary>
    /// Refreshes the cache and returns all shared files it holds.
    /// </summary>
    public Tracked<List<PluginWeb_LinkedFile>> GetLinkedFiles()
    {
        Tracked<List<VersionedElementInfo>> outcome = RefreshCache();
        if (!outcome.ReadFlag())
        {
            return Tracked<List<PluginWeb_LinkedFile>>.Create("Couldn't refresh cache of sharedIFC from collab.");
        }

        List<VersionedElementInfo> cachedIFCsFromResult = outcome.GetValue();

        // The list becomes a Tracked through an implicit conversion that the type must provide.
        return cachedIFCsFromResult.Select(model => new PluginWeb_LinkedFile(model)).ToList();
    }

    /// <summary>
    /// Returns the shared files that match the locally stored file references.
    /// </summary>
    public Tracked<List<PluginWeb_LinkedFile>> GetFilteredLinkedFiles()
    {
        Tracked<List<LocalFileReference>>? storedItems = apiClient?.ListStoredItems();
        // This is true only when the listing exists and its flag is false. A null apiClient skips
        // it.
        if (storedItems?.ReadFlag() == false)
        {
            return Tracked<List<PluginWeb_LinkedFile>>.Create("Couldn't load sharedIFC from collab.");
        }

        // Refreshing first lets the stored references resolve against the newest listing. The
        // outcome is not checked, so lookups use whatever the cache holds.
        RefreshCache();

        // References with no cache entry are dropped. For example, three stored references with
        // one uncached give two files.
        List<VersionedElementInfo>? availableFiles = storedItems?.GetValue()
            .Select(GetLinkedFileForReference)
            .Where(pair => pair.Result.IsSuccess)
            .Select(pair => pair.File)
            .ToList();

        List<PluginWeb_LinkedFile>? sharedIfcList = availableFiles?.Select(model => new PluginWeb_LinkedFile(model)).ToList();

        return sharedIfcList;
    }

    public void OpenLinkedFileUrl()
    {
        Logger.LogInfo(ResourceStringLoader.LookupString(1372529388), null);
        CollabDownloadProvider downloadProvider = new CollabDownloadProvider(this);
        WebViewOptions options = downloadProvider.GetValueSource();
        string baseUrl = string.Concat(GetTitle(), ResourceStringLoader.LookupString(1372529356));
        long? projectId = GetSession().__nc6b5e8cddcd10c89382c9d72().jin()?.uyf;
        // string.Join writes a null projectId as an empty string. new Uri throws if the joined
        // text is not a valid absolute URI.
        string url = string.Join(ResourceStringLoader.LookupString(1372536304), new object?[] { baseUrl, projectId, ResourceStringLoader.LookupString(1372529318) });
        options.SetUrl(new Uri(url).ToString());
        IClientSession session = GetFactory().SendCommands<WebViewOptions>(options);
        GetFactory().Attach(session);
    }

    public OperationResult2 GetPrimaryFile(GuidIdentifier modelId)
    {
        // The id is not cached, so this failed result is what gets returned and logged.
        OperationResult2 job = new OperationResult2(modelId, false);
        if (GetLinkedFileResult(modelId, out VersionedElementInfo info).IsSuccess)
        {
            job = info.GetFallbackValue();
        }

        // When ogh is false, ogi is logged as an error, whether the result came from the cache or
        // is the default.
        if (!job.ogh)
        {
            Logger.LogError(job.ogi, null);
        }

        return job;
    }

    public OperationResult2 GetSecondaryFile(GuidIdentifier modelId)
    {
        OperationResult2 job = new OperationResult2(modelId, false);
        if (GetLinkedFileResult(modelId, out VersionedElementInfo info).IsSuccess)
        {
            job = info.GetAlternateValue();
        }

        if (!job.ogh)
        {
            Logger.LogError(job.ogi, null);
        }

        return job;
    }

    public OperationResult2 GetCheckedFile(GuidIdentifier modelId)
    {
        OperationResult2 job = new OperationResult2(modelId, false);
        if (GetLinkedFileResult(modelId, out VersionedElementInfo info).IsSuccess)
        {
            // Returns early without logging when the previous version is not expanded.
            if (!info.Previous().IsExpanded())
            {
                return new OperationResult2(modelId, false, ResourceStringLoader.LookupString(1372529282));
            }

            job = info.GetDefaultValue();
        }

        if (!job.ogh)
        {
            Logger.LogError(job.ogi, null);
        }

        return job;
    }

    public OperationResult2 GetTertiaryFile(GuidIdentifier modelId)
    {
        OperationResult2 job = new OperationResult2(modelId, false);
        if (GetLinkedFileResult(modelId, out VersionedElementInfo info).IsSuccess)
        {
            job = info.ResolveValue();
        }

        if (!job.ogh)
        {
            Logger.LogError(job.ogi, null);
        }

        return job;
    }

    /// <summary>
    /// Returns a tuple so the LINQ chain in GetFilteredLinkedFiles can filter on the result and
    /// keep the file.
    /// </summary>
    private (ValidationResult2 Result, VersionedElementInfo File) GetLinkedFileForReference(LocalFileReference reference)
    {
        ValidationResult2 result = GetLinkedFileResult(reference.Document(), out VersionedElementInfo file);
        return (result, file);
    }
}
