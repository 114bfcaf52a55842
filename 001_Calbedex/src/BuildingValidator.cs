using Calbedex.Plugins.Core.Upload.RPC.Models;

using FluentValidation;

internal sealed class BuildingValidator : ValidatorBase<PluginWeb_Building>
{
    /// <summary>
    /// Every rule reports the same catalog message, so a failure does not say which field broke.
    /// </summary>
    public BuildingValidator()
    {
        var rule = base.RuleFor(building => building).NotNull();
        DefaultValidatorOptions.WithMessage<PluginWeb_Building, PluginWeb_Building>(rule, ErrorCatalog.gdb(ErrorCatalog.fzo, ErrorCatalog.fzq).__n69870cf9a9fb0678198a5ad2());
        // For an int, NotEmpty also rejects 0, so with GreaterThanOrEqualTo(0) only positive ids
        // pass: 5 passes, 0 and -1 fail.
        var rule2 = base.RuleFor(building => building.BuildingId).NotNull().NotEmpty()
            .GreaterThanOrEqualTo(0);
        DefaultValidatorOptions.WithMessage<PluginWeb_Building, int>(rule2, ErrorCatalog.gdb(ErrorCatalog.fzo, ErrorCatalog.fzq).__n69870cf9a9fb0678198a5ad2());
        var rule3 = base.RuleFor(building => building.BuildingBaseId).NotNull().NotEmpty()
            .GreaterThanOrEqualTo(0);
        DefaultValidatorOptions.WithMessage<PluginWeb_Building, int>(rule3, ErrorCatalog.gdb(ErrorCatalog.fzo, ErrorCatalog.fzq).__n69870cf9a9fb0678198a5ad2());
        // A null or empty name fails; a whitespace-only name also fails because NotEmpty treats it
        // as empty.
        var rule4 = base.RuleFor(building => building.Name).NotNull().NotEmpty();
        DefaultValidatorOptions.WithMessage<PluginWeb_Building, string>(rule4, ErrorCatalog.gdb(ErrorCatalog.fzo, ErrorCatalog.fzq).__n69870cf9a9fb0678198a5ad2());
    }
}
