/// <summary>
/// Validates ExportRange through ValidatorBase and adds no members of its own.
/// </summary>
internal sealed class ConfigValidator : ValidatorBase<ExportRange>
{
}
