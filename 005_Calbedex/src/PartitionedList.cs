using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Splits a set of changes into added, updated and removed items. Any of the lists may be null.
/// </summary>
internal sealed class PartitionedList<T>
{
    public List<T> Added;
    public List<T> Updated;
    public List<T> Removed;
}
