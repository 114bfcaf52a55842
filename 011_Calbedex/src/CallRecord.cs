/*
 * Holds one captured call: the type and method names, the reflected target method, its argument
 * array and whether the call is async.
 */
using System.Reflection;

internal sealed class CallRecord
{
    public string TypeName;
    public string MethodName;
    public MethodBase TargetMethod;
    public object[] Arguments;
    public bool IsAsync;
}
