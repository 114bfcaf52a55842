/// <summary>
/// Reports the session status as an operation result.
/// </summary>
internal interface ISessionSource
{
    OperationResult2 GetSessionStatus();
}
