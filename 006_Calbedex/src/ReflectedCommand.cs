using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Shared.Models;

internal sealed class ReflectedCommand
{
    public string Name;
    public string TypeName;
    public MethodBase Method;
    public object[] Arguments;
    public bool IsStatic;
}
