/*
 * Holds one export's format, file list, label and output path; the two factories differ only in
 * which of these values the caller supplies.
 */
using System.Collections.Generic;

public sealed class ExportRequest2 {
    public FormatKind Format;
    public List<FileEntry2> Files;
    public string Label;
    public string OutputPath;

    /// <summary>
    /// Fills in the Native format and an empty label.
    /// </summary>
    public static ExportRequest2 Create(string outputPath, List<FileEntry2> files)
        => new() { Files = files, Format = FormatKind.Native, Label = string.Empty, OutputPath = outputPath };

    
    public static ExportRequest2 CreateFull(FormatKind format, string label, List<FileEntry2> files, string outputPath)
        => new() { Files = files, Format = format, Label = label, OutputPath = outputPath };
}
