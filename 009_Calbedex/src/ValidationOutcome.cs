using FluentValidation.Results;

/// <summary>
/// Immutable result holding a status. A validation result is present only for Invalid, and code and
/// detail are non-empty only for Create. Other fields are null or empty.
/// </summary>
internal sealed class ValidationOutcome
{
    // Fields
    private readonly byj status;

    private readonly ValidationResult validationResult;

    private readonly string code;

    private readonly string detail;

    // Constructors

    private ValidationOutcome(byj status, ValidationResult validationResult, string code, string detail)
    {
        this.status = status;
        this.validationResult = validationResult;
        this.code = code;
        this.detail = detail;
    }

    // Instance methods
    public byj GetStatus()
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

    /// <summary>
    /// Only Success counts. Warning, Invalid and Error are all false.
    /// </summary>
    public bool IsSuccess()
    {
        return GetStatus() == byj.Success;
    }

    // Static methods
    public static ValidationOutcome Success()
    {
        return new ValidationOutcome(byj.Success, null, string.Empty, string.Empty);
    }

    public static ValidationOutcome Warning()
    {
        return new ValidationOutcome(byj.Warning, null, string.Empty, string.Empty);
    }

    public static ValidationOutcome Failure()
    {
        return new ValidationOutcome(byj.Failure, null, string.Empty, string.Empty);
    }

    public static ValidationOutcome FromValidation(ValidationResult validation)
    {
        return new ValidationOutcome(byj.Invalid, validation, string.Empty, string.Empty);
    }

    public static ValidationOutcome Create(string code, string detail)
    {
        return new ValidationOutcome(byj.Error, null, code, detail);
    }
}
