/// <summary>
/// Settable outcome of an operation: error text and code, rollback success, and correlation and
/// aggregation ids.
/// </summary>
internal sealed class OperationResult2
{
    public string ErrorMessage { get; set; }

    public ErrorContext ErrorCode { get; set; }

    public bool BimRollbackSucceed { get; set; }

    public string CorrelationId { get; set; }

    public string AggregationId { get; set; }
}
