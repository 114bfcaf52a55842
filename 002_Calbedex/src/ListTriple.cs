/*
 * Bundles three lists of one element type; none is created here.
 */
using System.Collections.Generic;

internal sealed class ListTriple<T>
{
    public List<T> First;
    public List<T> Second;
    public List<T> Third;
}
