/*
 * Immutable result of a validation step, built only through its static factories. Success, Warning
 * and Failure carry just a status. FromValidation wraps a FluentValidation ValidationResult with
 * status Invalid, and Create records an error code and detail with status Error.
 */
using FluentValidation.Results;

internal sealed class ValidationOutcome
{
    // Fields
    private readonly ValidationStatus status;

    private readonly ValidationResult validationResult;

    private readonly string code;

    private readonly string detail;

    // Constructors

    private ValidationOutcome(ValidationStatus status, ValidationResult validationResult, string code, string detail)
    {
        this.status = status;
        this.validationResult = validationResult;
        this.code = code;
        this.detail = detail;
    }

    // Instance methods
    public ValidationStatus GetStatus()
    {
        return status;
    }

    public ValidationResult GetValidation()
    {
        return validationResult;
    }

    public string GetCode()
    {
        return code;
    }

    public string GetDetail()
    {
        return detail;
    }

    public bool IsSuccess()
    {
        // Only Success counts here; Warning, Failure, Invalid and Error all return false.
        return GetStatus() == ValidationStatus.Success;
    }

    // Static methods
    public static ValidationOutcome Success()
    {
        // The status-only factories set code and detail to empty strings rather than null, and
        // leave the validation result null.
        return new ValidationOutcome(ValidationStatus.Success, null, string.Empty, string.Empty);
    }

    public static ValidationOutcome Warning()
    {
        return new ValidationOutcome(ValidationStatus.Warning, null, string.Empty, string.Empty);
    }

    public static ValidationOutcome Failure()
    {
        return new ValidationOutcome(ValidationStatus.Failure, null, string.Empty, string.Empty);
    }

    public static ValidationOutcome FromValidation(ValidationResult validation)
    {
        return new ValidationOutcome(ValidationStatus.Invalid, validation, string.Empty, string.Empty);
    }

    public static ValidationOutcome Create(string code, string detail)
    {
        return new ValidationOutcome(ValidationStatus.Error, null, code, detail);
    }
}
