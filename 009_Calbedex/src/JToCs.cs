/*
 * Two plain data holders: a file-operation result that also carries a list of upload statuses, and
 * a bundle of models, block records, transform, options and scale.
 */
using System.Collections.Generic;

internal sealed class ValidationCollector : FileOperationResult
{
    /// <summary>
    /// This starts as an empty list, so readers see an empty list rather than null until the setter
    /// replaces it.
    /// </summary>
    private List<UploadStatus> _validationResults = new List<UploadStatus>();

    public List<UploadStatus> ValidationResults
    {
        get { return _validationResults; }
        set { _validationResults = value; }
    }
}
internal sealed class UploadSettings
{
    public List<ShapeBase> Models;
    public List<DrawingIo.BlockRecord> ModelFormats;
    public Matrix2D Location;
    public ProjectionSettings Options;
    /// <summary>
    /// Scale defaults to 1.0 when it is not set.
    /// </summary>
    public double Scale = 1.0;
    public UploadSettings() { }
}
