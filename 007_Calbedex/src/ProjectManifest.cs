/*
 * Holds a file operation result along with its file entries, separate drawing and model metadata
 * lists, and a required-status flag.
 */
using System.Collections.Generic;

internal sealed class ProjectManifest : FileOperationResult
{
    /// <summary>
    /// Unlike the two metadata lists, Files has no initializer, so it stays null until assigned.
    /// </summary>
    public System.Collections.Generic.List<FileEntry> Files { get; set; }

    public System.Collections.Generic.List<MetadataEntry> DrawingMetadata { get; set; } = new List<MetadataEntry>();

    public System.Collections.Generic.List<MetadataEntry> ModelMetadata { get; set; } = new List<MetadataEntry>();

    public bool StatusRequired { get; set; }
}
