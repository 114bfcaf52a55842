/*
 * Reports the outcome of a delivery commit through three flags. The three factory methods each
 * produce a different combination, so callers can tell success, a failure needing the generic
 * error and a failure with its own message apart.
 */
namespace Calbedex.Plugins.Core.Collab.Delivery.Frontend;

public class PluginWeb_DeliveryCommitResult
{
    public bool CommitSuccess { get; set; }
    public bool ShowGenericError { get; set; }
    public string UserFriendlyMessage { get; set; }

    public static PluginWeb_DeliveryCommitResult Success()
    {
        return new PluginWeb_DeliveryCommitResult { CommitSuccess = true, ShowGenericError = false, UserFriendlyMessage = string.Empty };
    }

    /// <summary>
    /// Used when no specific message applies. ShowGenericError is set and UserFriendlyMessage stays
    /// empty.
    /// </summary>
    public static PluginWeb_DeliveryCommitResult FailedCritical()
    {
        return new PluginWeb_DeliveryCommitResult { CommitSuccess = false, ShowGenericError = true, UserFriendlyMessage = string.Empty };
    }

    /// <summary>
    /// The message defaults to empty, and an explicit null is stored unchanged.
    /// </summary>
    public static PluginWeb_DeliveryCommitResult Failed(string userMessage = "")
    {
        return new PluginWeb_DeliveryCommitResult
        {
            CommitSuccess = false,
            ShowGenericError = false,
            UserFriendlyMessage = userMessage
        };
    }
}
