/*
 * Holds the outcome of one validation as a status, an optional FluentValidation ValidationResult
 * and two message texts. Each factory method fixes a status: CreateSuccess, CreateWarning and
 * CreateError leave both texts empty and no result. FromValidationResult marks the outcome Invalid
 * and keeps the result, while FromMessages uses Error, a status distinct from the Failure that
 * CreateError gives. All fields are readonly and set only through the private constructor.
 */
using FluentValidation.Results;

internal sealed class ValidationOutcome2
{
    private readonly ValidationStatus Status;
    private readonly ValidationResult ValidationResult;
    private readonly string PrimaryText;
    private readonly string SecondaryText;

    private ValidationOutcome2(ValidationStatus status, ValidationResult validationResult, string primaryText, string secondaryText)
    {
        Status = status;
        ValidationResult = validationResult;
        PrimaryText = primaryText;
        SecondaryText = secondaryText;
    }

    public ValidationStatus GetStatus()
    {
        return Status;
    }

    public ValidationResult GetValidationResult()
    {
        return ValidationResult;
    }

    public string GetPrimaryText()
    {
        return PrimaryText;
    }

    public string GetSecondaryText()
    {
        return SecondaryText;
    }

    /// <summary>
    /// Only the Success status counts; Warning, Failure, Invalid and Error all return false.
    /// </summary>
    public bool IsSuccess()
    {
        return GetStatus() == ValidationStatus.Success;
    }

    public static ValidationOutcome2 CreateSuccess()
    {
        return new ValidationOutcome2(ValidationStatus.Success, null, string.Empty, string.Empty);
    }

    public static ValidationOutcome2 CreateWarning()
    {
        return new ValidationOutcome2(ValidationStatus.Warning, null, string.Empty, string.Empty);
    }

    public static ValidationOutcome2 CreateError()
    {
        return new ValidationOutcome2(ValidationStatus.Failure, null, string.Empty, string.Empty);
    }

    public static ValidationOutcome2 FromValidationResult(ValidationResult validationResult)
    {
        return new ValidationOutcome2(ValidationStatus.Invalid, validationResult, string.Empty, string.Empty);
    }

    public static ValidationOutcome2 FromMessages(string primaryText, string secondaryText)
    {
        return new ValidationOutcome2(ValidationStatus.Error, null, primaryText, secondaryText);
    }
}
