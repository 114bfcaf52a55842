/*
 * Adds reporting to FluentValidation validators. ValidateAndReport runs validation and passes any
 * failures to ValidationMessages.LogResults. The Validate override turns a missing context or
 * instance into a single failure instead of an exception, and it logs the failures of top-level
 * runs.
 */
using FluentValidation;
using FluentValidation.Results;

internal abstract class ValidatorBase<T0> : AbstractValidator<T0>
{
    public ValidationResult ValidateAndReport(T0 instance, DialogOptions options)
    {
        var result = Validate(instance);
        if (result.IsValid) return result;
        ValidationMessages.LogResults(result.Errors, options);

        return result;
    }

    public override ValidationResult Validate(ValidationContext<T0>? context)
    {
        // No rules run in this case; the caller gets one failure with a fixed message.
        if (context == null || context.InstanceToValidate == null)
        {
            ValidationResult emptyResult = new ValidationResult();
            ValidationFailure failure = new ValidationFailure();
            failure.ErrorMessage = string.Format("<ValidationContext> or <InstanceToValidate> can not be null.", this);
            emptyResult.Errors.Add(failure);
            return emptyResult;
        }

        var result = base.Validate(context);
        if (result.IsValid) return result;
        // Child contexts skip logging, because their failures reach the parent's result and are
        // logged there.
        if (context.IsChildContext == false)
        {
            ValidationMessages.LogValidationFailures(result.Errors, this,
                context.InstanceToValidate);
        }

        return result;
    }
}
