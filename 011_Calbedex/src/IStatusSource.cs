using hs = OperationResult2;
/// <summary>
/// Provides one status value for each outcome: pending, success, failure, warning.
/// </summary>
internal interface IStatusSource
{
    hs GetPendingStatus();

    hs GetSuccessStatus();

    hs GetFailureStatus();

    hs GetWarningStatus();
}
