using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Calbedex.Plugins.Core.Upload.RPC.Models;

public interface ICalbedexUser
{
    Identifier2? GetUserSiteId();
    void SetUserSiteId(Identifier2? userSiteId);
    List<IFileInfo> GetPermissions();
    string GetEmail();
    Identifier2? GetOrganizationId();
    string GetDisplayName();
}
