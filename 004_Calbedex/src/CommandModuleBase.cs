using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// Each command module declares the namespace its commands are grouped under.
/// </summary>
public abstract class CommandModuleBase
{
    public abstract string CommandsNamespace
    {
        get;
    }
}
