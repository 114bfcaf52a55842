/*
 * FluentValidation rules for plugin data: Guid and Name must each be non-null and non-empty, and
 * CascadeMode.Stop reports only the first failure in each chain. Each message appends the other
 * identifier. A separate rule also rejects names containing control characters.
 */
using Calbedex.Plugins.Core.Shared.Models;
using FluentValidation;

internal sealed class PluginDataValidator : ValidatorBase<Plugin_AbstractData>
{
    public PluginDataValidator()
    {
        RuleFor(a => a.Guid).Cascade(CascadeMode.Stop)
            .NotNull().NotEmpty()
            .WithMessage(a => StringResolver.Resolve(539578857) + a?.Name);

        RuleFor(a => a.Name).Cascade(CascadeMode.Stop)
            .NotNull().NotEmpty()
            .WithMessage(a => StringResolver.Resolve(539578834) + a?.Guid);

        RuleFor(a => a.Name).Must(n => !PathUtils.ContainsControlChar(n))
            .WithMessage(a => ErrorCatalog.InvalidName(a.Name).GetMessage());
    }
}
