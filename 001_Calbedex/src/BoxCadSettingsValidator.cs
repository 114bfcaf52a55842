/*
 * Checks a BoxCADSettings object with FluentValidation rules that are built for one project id
 * given at construction.
 */
using Calbedex.Plugins.Core.RPC;
using FluentValidation;

internal sealed class BoxCadSettingsValidator : ValidatorBase<BoxCADSettings>
{
    public BoxCadSettingsValidator(EntityId projectId)
    {
        RuleFor(settings => settings)
            .NotNull()
            .WithMessage(StringResolver.Resolve(539563609));

        // The settings must belong to the project passed in; both ids are cast to long and
        // compared as numbers.
        RuleFor(settings => settings.ProjectID)
            .NotNull()
            .Must(id => (long)id == (long)projectId)
            .WithMessage(StringResolver.Resolve(539563443));

        // Both allowed-extension values must be non-empty.
        RuleFor(settings => settings.AllowedDrawingExtension)
            .NotEmpty()
            .WithMessage(StringResolver.Resolve(539563498));

        RuleFor(settings => settings.AllowedModelExtension)
            .NotEmpty()
            .WithMessage(StringResolver.Resolve(539563462));
    }
}
