using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

public interface IFileGroupItem
{
    /// <summary>
    /// Owner and parent ids are nullable, so an item may have no owner or sit at the top level.
    /// </summary>
    EntityId? GetOwnerId();
    void SetOwnerId(EntityId? ownerId);
    List<IFileVersionInfo> GetVersions();
    string GetGroupName();
    EntityId? GetParentId();
    string GetGroupCode();
}
