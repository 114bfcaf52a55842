using System;
using System.Collections.Generic;

internal sealed class ReflectionCall
{
    public string HookName;
    public string TargetName;
    /// <summary>
    /// MethodBase can hold either a method or a constructor.
    /// </summary>
    public System.Reflection.MethodBase Method;
    public object[] Arguments;
    public bool IsEnabled;
}
