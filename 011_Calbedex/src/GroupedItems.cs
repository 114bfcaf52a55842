/*
 * Holds items of one type grouped into added, removed and unchanged lists.
 */
using System.Collections.Generic;

internal sealed class GroupedItems<T>
{
    public List<T> Added;
    public List<T> Removed;
    public List<T> Unchanged;
}
