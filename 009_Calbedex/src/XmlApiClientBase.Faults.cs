/// <summary>
/// The failures that XmlApiClientBase raises besides ValidationException2, and the error path of
/// a callback request whose body could not be sent.
/// </summary>
public abstract partial class XmlApiClientBase
{
    /// <summary>
    /// A timeout or a failed connection: the request may succeed when sent again.
    /// </summary>
    public class NetworkFault : XmlApiClientBase.ApiExceptionBase
    {
        public NetworkFault(string message, System.Exception inner, string path)
            : base(message, path, inner)
        {
        }
    }

    /// <summary>
    /// Any other transport or parse failure.
    /// </summary>
    public class CancelError : XmlApiClientBase.ApiExceptionBase
    {
        public CancelError(string message, System.Exception inner, string path)
            : base(message, path, inner)
        {
        }
    }

    private sealed partial class RequestContext
    {
        /// <summary>
        /// Reports a failed body write as CancelError, as ResponseCallback does for transport
        /// failures, and closes the operation that SendWithCallbacks opened.
        /// </summary>
        internal void HandleRequestError(System.Exception ex)
        {
            try
            {
                if (OnFailure != null)
                {
                    OnFailure(new XmlApiClientBase.CancelError(ex.Message, ex, null), Request.Element);
                }
            }
            catch
            {
            }
            finally
            {
                Owner.EndOperation();
            }
        }
    }
}
