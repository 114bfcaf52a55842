/*
 * An exception whose message joins a prefix with a list of long ids. The ids are joined by a
 * separator and wrapped in fixed text from StringTable.
 */
using System;
using System.Collections.Generic;

internal sealed class KeyBuilder : Exception
{
    public KeyBuilder(string prefix, List<long> ids) : base(BuildKey(prefix, ids))
    {
    }

    public KeyBuilder(string message, Exception innerException) : base(message, innerException)
    {
    }

    private static string BuildKey(string prefix, List<long> ids)
    {
        string idList = StringTable.kjf(1874089881) + string.Join<long>(StringTable.kjf(1874131710), ids) + StringTable.kjf(1874128287);
        return prefix + StringTable.kjf(1874120500) + idList;
    }
}
