/*
 * Validates PluginOptions through an inheritance validator that delegates to
 * PluginAbstractDataValidator, and stops at the first failing rule.
 */
using FluentValidation;

internal sealed class PolymorphicModelValidator : ValidatorBase<PluginOptions> {
    public PolymorphicModelValidator() {
        ClassLevelCascadeMode = CascadeMode.Stop;
        RuleFor(options => options)
            .SetInheritanceValidator(validator => validator.Add<PluginOptions>(new PluginAbstractDataValidator()));
    }
}
