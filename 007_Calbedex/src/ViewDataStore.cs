/// <summary>
/// Adds no members; all its behaviour comes from ValidatorBase&lt;TransferState&gt;.
/// </summary>
internal sealed class ViewDataStore : ValidatorBase<TransferState>
{
}
