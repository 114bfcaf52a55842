/// <summary>
/// Carries an upload failure's message, error code, rollback outcome, and correlation and
/// aggregation identifiers.
/// </summary>
internal sealed class UploadError
{
    public string? ErrorMessage { get; set; }
    public ErrorCodeKind ErrorCode { get; set; }
    public bool BimRollbackSucceed { get; set; }
    public string? CorrelationId { get; set; }
    public string? AggregationId { get; set; }
}
