internal sealed partial class GuardHelper
{
    /// <summary>
    /// Shows a warning naming packageName with OK and Cancel buttons. On Cancel it throws
    /// CancelledOperationException, which stops the caller's operation. Any other reply returns
    /// normally.
    /// </summary>
    public static void RequireConfirmation(string packageName)
    {
        if (StoreGateway.QueryValue(FileLogger.Warn(StringResolver.Resolve(539596475) + packageName + StringResolver.Resolve(539596447), null).csq, StringResolver.Resolve(539596325), MessageButtons.OKCancel, MessageIcon.Exclamation).GetValueOrDefault() == DialogResult2.Cancel)
        {
            throw new CancelledOperationException(StringResolver.Resolve(539596475) + packageName + StringResolver.Resolve(539596293));
        }
    }

    /// <summary>
    /// Runs tryThis and returns its result. Any exception is logged with its message and swallowed,
    /// and valueIfCrash is returned instead.
    /// </summary>
    public static T ExecuteSafely<T>(System.Func<T> tryThis, T valueIfCrash)
    {
        try
        {
            return tryThis();
        }
        catch (System.Exception ex)
        {
            FileLogger.Error(ex.Message, ex);
        }

        return valueIfCrash;
    }
}
