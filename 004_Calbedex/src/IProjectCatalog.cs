using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

public interface IProjectCatalog
{
    List<IFileMappingContext> GetFileContexts();
    /// <summary>
    /// Gives a count for one entity id in the catalog.
    /// </summary>
    int CountFor(EntityId id);
    bool HasAccess();
    List<IFileGroupItem> GetCatalogEntries();
}
