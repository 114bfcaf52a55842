using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IPermissionSet : IAuthContext, IPageCommands
{
    string GetRoleName();
    bool CanEdit();
    bool CanView();
    bool CanAdmin();
}
