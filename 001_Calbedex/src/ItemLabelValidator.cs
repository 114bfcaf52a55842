/// <summary>
/// Adds no rules of its own to ValidatorBase&lt;ItemDetails&gt;.
/// </summary>
internal sealed class ItemLabelValidator : ValidatorBase<ItemDetails>
{
}
