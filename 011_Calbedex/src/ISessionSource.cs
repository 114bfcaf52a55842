using hs = OperationResult2;
/// <summary>
/// Exposes the current session status.
/// </summary>
internal interface ISessionSource
{
    hs GetSessionStatus();
}
