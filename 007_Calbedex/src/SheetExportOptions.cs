/*
 * Mutable fields that configure a sheet export: file name, items, format, title and display flags.
 */
using System.Collections.Generic;

internal sealed class SheetExportOptions {
    public string FileName;
    public List<RequestState> Items;
    public bool IsEnabled;
    public bool ShowHidden;
    public cci Format;
    public string Title;
    public bool UseCropBox;
    public bool EnableOverlay;
}
