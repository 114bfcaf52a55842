using aib = FileOperationResult;
using ccz = LegacyStatus;
/// <summary>
/// Wraps a response enum value.
/// </summary>
internal sealed class ResponseWrapper : aib
{
    public ccz ResponseEnum;
}
