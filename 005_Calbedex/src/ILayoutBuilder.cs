/*
 * Builds an export response from a layout source and its list of layout items.
 */
using System.Collections.Generic;

internal interface ILayoutBuilder
{
    ExportResponse BuildLayout(LayoutSource source, List<LayoutItem> items);
}
