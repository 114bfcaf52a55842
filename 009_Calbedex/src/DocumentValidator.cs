/*
 * Validates PluginData with FluentValidation, stopping at the first failing rule and passing the
 * whole object on to PluginAbstractDataValidator through the inheritance validator.
 */
using FluentValidation;

internal sealed class DocumentValidator : ValidatorBase<PluginData>
{
    public DocumentValidator()
    {
        ClassLevelCascadeMode = CascadeMode.Stop;
        RuleFor(selector => selector)
            .SetInheritanceValidator(v => v.Add<PluginData>(new PluginAbstractDataValidator()));
    }
}
