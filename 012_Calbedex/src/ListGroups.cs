/*
 * Three lists of the same element type, named First, Second and Third.
 */
using System.Collections.Generic;
internal sealed class ListGroups<T>
{
    public List<T> First;
    public List<T> Second;
    public List<T> Third;
}
