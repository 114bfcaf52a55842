using System;
using System.Collections.Generic;

public interface IHostServices
{
    IProjectRepository GetLogger();
    IProjectApi GetSettings();
    RpcClient GetRpcClient();
    IItemCatalog GetMessenger();
    IProjectRepository GetLoggerFor(ModelSourceApp sourceApp, string name);
}
