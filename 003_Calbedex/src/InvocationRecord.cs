using System;
using System.Collections.Generic;
using System.Reflection;
using Calbedex.Plugins.Core.Shared.Models;

/// <summary>
/// TypeName and MethodName are stored apart from Method and are not derived from it.
/// </summary>
internal sealed class InvocationRecord
{
    public string TypeName;
    public string MethodName;
    public MethodBase Method;
    public object[] Arguments;
    public bool IsAsync;
}
