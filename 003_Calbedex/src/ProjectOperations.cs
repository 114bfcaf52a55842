/*
 * Contracts for upload bookkeeping: mapping local files and folders to export items, batch
 * querying and assignment, item collections, and a resource pool. File handlers convert between a
 * source, a web file and a target.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface ILocalFileMapper
{
    List<PluginWeb_LocalFileMappingData> BuildMappings(List<LocalFile> files, List<LocalFolder> folders, List<ExportItem> exportItems, List<ExportFolder> exportFolders);
    (List<ExportItem>, List<ExportFolder>) SplitMappings(List<PluginWeb_LocalFileMappingData> mappings);
    List<ExportItem> GetPendingFiles();
    List<ExportFolder> GetPendingFolders();
}

internal interface IBatchOperations
{
    QueryResult QueryItems(List<QueryFilter> filters, int offset, int count);
    void AssignItems(BatchTarget target, BatchMode mode, List<BatchItem> items);
    BatchSummary SummarizeItems(List<int> ids);
}

internal interface IItemCollection
{
    void AddItem(CollectionItem item);
    void RemoveItemById(string id);
}

/// <summary>
/// Subclasses must implement all three members; ApplyBoxFile uses neither type parameter.
/// </summary>
internal abstract class FileHandlerBase<TSource, TTarget>
{
    public abstract PluginWeb_File LoadFile(TSource source);
    public abstract void SaveFile(PluginWeb_File file, TTarget target);
    public abstract void ApplyBoxFile(PluginWeb_File file, CAD_BoxFile boxFile);
}

internal interface IResourcePool<TResource, TItem>
{
    TResource Acquire();
    void Attach(TResource resource, ResourceHandle<TItem> handle);
    void AddRange(ICollection<TItem> items);
    void Release(TResource resource);
}
