/*
 * Base class for FluentValidation validators that returns a failure instead of running rules when
 * there is no target, and logs errors only for top-level validations. ValidateAndReport also
 * passes the failures to ValidationReporter.Report with the given message box preset.
 */
using FluentValidation;

abstract class ValidatorBase<T> : AbstractValidator<T>
{
    public FluentValidation.Results.ValidationResult ValidateAndReport(T toValidate, MessageBoxPreset messageBoxPreset)
    {
        var validationResult = Validate(toValidate);
        if (!validationResult.IsValid)
        {
            ValidationReporter.Report(validationResult.Errors, messageBoxPreset);
        }
        return validationResult;
    }

    public override FluentValidation.Results.ValidationResult Validate(FluentValidation.ValidationContext<T> context)
    {
        // A null context or target yields a single failure naming this validator; no rules run and
        // nothing is logged.
        if (context == null || context.InstanceToValidate == null)
        {
            var result = new FluentValidation.Results.ValidationResult();
            FluentValidation.Results.ValidationFailure failure = new FluentValidation.Results.ValidationFailure();
            failure.ErrorMessage = string.Format("No value to validate for {0}", this);
            result.Errors.Add(failure);
            return result;
        }

        var validationResult = base.Validate(context);
        if (!validationResult.IsValid)
        {
            // Nested validations skip logging, so only the outermost validator logs the failures.
            if (!context.IsChildContext)
                ValidationReporter.LogErrors(validationResult.Errors, this, context.InstanceToValidate);
        }
        return validationResult;
    }
}
