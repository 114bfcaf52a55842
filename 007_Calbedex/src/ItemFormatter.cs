/// <summary>
/// Validator for ItemRecord with no rules of its own.
/// </summary>
internal sealed class ItemFormatter : ValidatorBase<ItemRecord>
{
}
