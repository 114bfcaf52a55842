using System;
using System.Collections.Generic;
using System.Reflection;
using Calbedex.Plugins.Core.Shared.Models;

internal sealed class ConnectionInfo
{
    public string Host;
    public string UserName;
    public string Token;
}
