internal static partial class ValidationHelpers
{
    /// <summary>
    /// Returns the condition unchanged, and logs a debug line with the context only when it is
    /// false.
    /// </summary>
    public static bool WarnIfFalse(bool condition, string context)
    {
        if (!condition)
        {
            string message = StringTable.kjf(1874126536) + context + StringTable.kjf(1874126565);
            FileLogger.Debug(message, null);
        }
        return condition;
    }
    
    /// <summary>
    /// Returns true for a non-null value; a null value logs the context at debug level and returns
    /// false.
    /// </summary>
    public static bool WarnIfNotNull(object value, string context)
    {
        bool result = value != null;
        if (!result)
        {
            string message = StringTable.kjf(1874126493) + context + StringTable.kjf(1874126565);
            FileLogger.Debug(message, null);
        }
        return result;
    }
    
    /// <summary>
    /// Returns true whatever the arguments.
    /// </summary>
    public static bool AlwaysValid(bool condition, string context)
    {
        return true;
    }
    
    /// <summary>
    /// Throws a RuleException naming the context when the condition is false, so any call that
    /// returns gives true.
    /// </summary>
    public static bool ThrowIfFalse(bool condition, string context)
    {
        if (!condition)
        {
            throw new RuleException(StringTable.kjf(1874126515) + context);
        }
        return true;
    }
}
