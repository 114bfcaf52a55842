using System.Collections.Generic;

internal sealed class UploadSubmission : FileOperationResult
{
    public bool StatusRequired { get; set; }

    /// <summary>
    /// Metadata lists start empty so callers can add to them without a null check; Files has no
    /// default and may be null.
    /// </summary>
    public List<ColumnDefinition> DrawingMetadata { get; set; } = new List<ColumnDefinition>();

    public List<ColumnDefinition> ModelMetadata { get; set; } = new List<ColumnDefinition>();

    public List<SolteNex.ModelDescriptor> Files { get; set; }
}
