/*
 * Validator base that logs failed validations. ValidateAndReport passes the errors to
 * ResultReporter with a caller-supplied error code, and the Validate override reports failures for
 * top-level contexts.
 */
using FluentValidation;
using FluentValidation.Results;

internal abstract class ValidatorBase<T> : AbstractValidator<T>
{
	public ValidationResult ValidateAndReport(T instance, ErrorCodes errorCode)
	{
		ValidationResult validationResult = base.Validate(instance);
		if (!validationResult.IsValid)
		{
			ResultReporter.LogResults(validationResult.Errors, errorCode);
		}
		return validationResult;
	}

	public override ValidationResult Validate(ValidationContext<T> context)
	{
		// A null context or null instance yields one failure naming this validator, without
		// running rules or logging.
		if (context == null || context.InstanceToValidate == null)
		{
			ValidationResult validationResult = new ValidationResult();
			ValidationFailure validationFailure = new ValidationFailure();
			validationFailure.ErrorMessage = string.Format(StringResolver.ResolveString(-1736872574), this);
			validationResult.Errors.Add(validationFailure);
			return validationResult;
		}
		ValidationResult result = base.Validate(context);
		if (!result.IsValid)
		{
			// Child contexts from nested validators are not logged here; only the top-level call
			// reports.
			if (!context.IsChildContext)
			{
				ResultReporter.LogValidationFailures(result.Errors, this, context.InstanceToValidate);
			}
		}
		return result;
	}
}
