/// <summary>
/// Options for one export: target file and folder, what to include, overwrite, format and template.
/// </summary>
public sealed class ExportOptions
{
    public string FileName;
    public string FolderPath;
    public bool IncludeImages;
    public bool IncludeModels;
    public bool Overwrite;
    public string Format;
    public string Template;
}
