/// <summary>
/// Holds a pass/fail flag and message; Success sets an empty message, Failure stores the given one
/// with the flag false.
/// </summary>
public sealed class ValidationResult2
{
    public bool IsSuccess;
    public string Message;

    public ValidationResult2(bool isValid, string errorMessage)
    {
        this.IsSuccess = isValid;
        this.Message = errorMessage;
    }

    public static ValidationResult2 Failure(string errorMssg)
    {
        return new ValidationResult2(false, errorMssg);
    }

    public static ValidationResult2 Success()
    {
        return new ValidationResult2(true, string.Empty);
    }
}
