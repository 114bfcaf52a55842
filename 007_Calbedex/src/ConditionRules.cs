static partial class ConditionRules
{
    /// <summary>
    /// Returns e unchanged, so a false value is only written to the debug log with o as the target
    /// name and the caller decides what to do next.
    /// </summary>
    public static bool LogIfFalse(bool e, string o)
    {
        if (!e)
            Logger.LogDebug("My App: runtime: attempted to assign non-value to non-nullable " + o + ".", null);
        return e;
    }
    /// <summary>
    /// Returns true for a non-null e; a null e is logged with o as the target name and gives false
    /// instead of throwing.
    /// </summary>
    public static bool LogIfNotNull(object e, string o)
    {
        bool isNull = e == null;
        if (isNull)
            Logger.LogDebug("My App: runtime: attempted to assign null to non-nullable " + o + ".", null);
        return !isNull;
    }
    public static bool AlwaysValid(bool e, string o) =>
        true;
    /// <summary>
    /// Unlike LogIfFalse, a false e throws RuleException naming o, so the result is only ever true.
    /// </summary>
    public static bool ThrowIfFalse(bool e, string o) =>
        e ? true : throw new RuleException("My Application failed to assign " + o);
}
