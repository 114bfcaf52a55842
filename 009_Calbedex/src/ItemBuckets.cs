/*
 * A mutable holder pairing an index and an offset with two lists of Margins, both starting empty.
 */
using System.Collections.Generic;

internal sealed class ItemBuckets
{
    public int Index;

    public List<Margins> PrimaryItems = [];

    public List<Margins> SecondaryItems = [];

    public int Offset;
}
