using FluentValidation;

/// <summary>
/// Adds no rules of its own; it runs RuleValidator's on each item (as ItemValidator6 runs
/// ItemValidator5's on the owners, and 007's EntityValidator and 001's ValidatorSetup do).
/// </summary>
internal sealed class ChangeSetValidator : ValidatorBase<ExportDialog>
{
    public ChangeSetValidator(bool includeHidden)
    {
        RuleFor(item => item).SetInheritanceValidator(validator => validator.Add<ExportDialog>(new RuleValidator(includeHidden)));
    }
}
