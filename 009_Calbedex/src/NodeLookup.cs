using FluentValidation;

/// <summary>
/// Upload settings pass only when they are there, belong to the project this validator was built
/// for, and list at least one drawing and one model extension (otherwise no file could be
/// accepted).
/// </summary>
internal sealed class NodeLookup : ValidatorBase<IDisplayOptions>
{
    public NodeLookup(Identifier2 projectId)
    {
        RuleFor(options => options).NotNull();
        RuleFor(options => options.Source).Must(source => (long)source == (long)projectId);
        RuleFor(options => options.Includes).NotEmpty();
        RuleFor(options => options.Excludes).NotEmpty();
    }
}
