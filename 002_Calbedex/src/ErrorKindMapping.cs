/// <summary>
/// Maps an export exception to a message: ObjectErrorType is tested before ContextErrorType, and
/// anything else gets GeneralError.
/// </summary>
public static class ErrorKindMapping
{
    public static Messages.ExportMessageArgs ToErrorKind(this ExportException a)
    {
        if (a is ObjectErrorType)
        {
            return Messages.ObjectError;
        }

        if (a is ContextErrorType)
        {
            return Messages.ContextError;
        }

        return Messages.GeneralError;
    }
}
