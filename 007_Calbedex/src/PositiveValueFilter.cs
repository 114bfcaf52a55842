/// <summary>
/// Adds no members; all RecordItem validation comes from ValidatorBase.
/// </summary>
internal sealed class PositiveValueFilter : ValidatorBase<RecordItem>
{
}
