using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

public interface IIdentityInfo
{
    long GetUserId();
    void SetUserId(long userId);
    string GetEmail();
    void SetEmail(string email);
    string GetDisplayName();
    void SetDisplayName(string displayName);
}
