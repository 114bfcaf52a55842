internal sealed class MethodInvocation
{
    public string TypeName;
    public string MethodName;
    public global::System.Reflection.MethodBase Method;
    public object[] Arguments;
    public bool IsAsync;
}
