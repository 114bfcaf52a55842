/// <summary>
/// Supplies pending, success, failure and warning status results.
/// </summary>
internal interface IStatusSource
{
    OperationResult2 GetPendingStatus();

    OperationResult2 GetSuccessStatus();

    OperationResult2 GetFailureStatus();

    OperationResult2 GetWarningStatus();
}
