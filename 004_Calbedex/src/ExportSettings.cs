using System.Collections.Generic;

public sealed class ExportSettings {
    public string FileName;
    public string Title;
    public bool IncludeSheets;
    public bool IncludeViews;
    public bool Overwrite;
    public string OutputFolder;
    public string Format;
}
