/// <summary>
/// Adds no members, so it behaves exactly as ValidatorBase&lt;ValidationTarget&gt;.
/// </summary>
internal sealed class PositiveValueFilter : ValidatorBase<ValidationTarget>
{
}
