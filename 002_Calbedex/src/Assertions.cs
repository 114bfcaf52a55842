static partial class Assertions {
    #region helper

    /// <summary>
    /// Logs the message between two resolved strings at debug level and hands cond back unchanged,
    /// so the call can sit inside an if.
    /// </summary>
    public static bool LogIfFalse(bool cond, string message)
    {
        if (!cond)
        {
            Logger.Debug(StringResolver.ResolveString(-1736856800) + message + StringResolver.ResolveString(-1736856829), null);
        }

        return cond;
    }

    /// <summary>
    /// Returns true for a non-null obj and logs only on null.
    /// </summary>
    public static bool LogIfNull(object obj, string message)
    {
        bool cond = obj != null;
        if (!cond)
        {
            Logger.Debug(StringResolver.ResolveString(-1736856805) + message + StringResolver.ResolveString(-1736856829), null);
        }

        return cond;
    }

    public static bool AlwaysTrue(bool cond, string message)
    {
        return true;
    }

    /// <summary>
    /// Throws ra with a resolved prefix before the message when cond is false, and otherwise
    /// returns true.
    /// </summary>
    public static bool RequireTrue(bool cond, string message)
    {
        if (!cond)
            throw new ra(StringResolver.ResolveString(-1736856755) + message);
        return true;
    }

    #endregion
}
