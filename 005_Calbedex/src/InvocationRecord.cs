using System;
using System.Collections.Generic;
using System.Reflection;

internal sealed class InvocationRecord
{
    public string TypeName;
    public string MethodName;
    public MethodBase Method;
    public object[] Arguments;
    public bool Succeeded;
}
