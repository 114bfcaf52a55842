/*
 * Adds a PositiveValueFilter for the ValidationTarget subtype to a polymorphic validator of
 * SlideContent.
 */
using FluentValidation.Validators;

internal sealed class ValidationRuleSet : ValidatorBase<SlideContent>
{
    private static void ConfigureRules(PolymorphicValidator<SlideContent, ValidationTarget> validator)
    {
        validator.Add<ValidationTarget>(new PositiveValueFilter());
    }
}
