/*
 * Composes a layout from a source, a list of page records, a list of child items and an int.
 */
using System.Collections.Generic;

internal interface IPlanComposer
{
    agx ComposeLayout(sz p0, List<PageRecord> p1, List<afu> p2, int p3);
}
