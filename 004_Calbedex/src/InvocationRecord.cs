using System.Collections.Generic;

internal sealed class InvocationRecord
{
    public string TypeName;
    public string MethodName;
    public System.Reflection.MethodBase Method;
    public object[] Arguments;
    public bool IsAsync;
}
