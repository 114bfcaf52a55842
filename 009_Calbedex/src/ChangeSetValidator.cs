/// <summary>
/// Adds no rules of its own; all validation comes from ValidatorBase.
/// </summary>
internal sealed class ChangeSetValidator : ValidatorBase<ExportDialog>
{
    public ChangeSetValidator(bool includeHidden)
    {
    }
}
