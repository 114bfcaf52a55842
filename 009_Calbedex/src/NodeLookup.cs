/// <summary>
/// Adds no members, so all validation behaviour comes from the base validator.
/// </summary>
internal sealed class NodeLookup : ValidatorBase<IDisplayOptions>
{
}
