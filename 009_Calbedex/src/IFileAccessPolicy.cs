using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Calbedex.Plugins.Core.Upload.RPC.Models;

public interface IFileAccessPolicy
{
    string GetRootPath();
    DeploymentEnvironment GetOwner();
    bool CanRead();
    bool CanWrite();
    bool CanDelete();
    bool CheckAccess(PluginFeature feature, bool defaultValue);
    string GetDisplayName();
    string GetDescription();
}
