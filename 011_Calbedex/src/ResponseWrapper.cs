/// <summary>
/// File operation result that carries a legacy status value.
/// </summary>
internal sealed class ResponseWrapper : FileOperationResult
{
    public LegacyStatus ResponseEnum;
}
