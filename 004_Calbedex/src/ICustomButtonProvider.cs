using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface ICustomButtonProvider
{
    PluginWeb_CustomButton GetCustomButton();
    void RunButtonAction(ExecutionContext context, List<string> fileIds);
}
