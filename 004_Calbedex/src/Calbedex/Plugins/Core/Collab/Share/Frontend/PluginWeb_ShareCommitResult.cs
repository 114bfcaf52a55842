/*
 * Reports the outcome of a share commit. Its three factory methods fix the allowed combinations of
 * the success flag, the generic-error flag and the message, matching the delivery result type.
 */
namespace Calbedex.Plugins.Core.Collab.Share.Frontend;

internal class PluginWeb_ShareCommitResult
{
    public bool CommitSuccess { get; set; }
    public bool ShowGenericError { get; set; }
    public string UserFriendlyMessage { get; set; }
    
    public static PluginWeb_ShareCommitResult Success()
    {
        return new PluginWeb_ShareCommitResult { CommitSuccess = true, ShowGenericError = false, UserFriendlyMessage = string.Empty };
    }

    /// <summary>
    /// A failure with no message, where ShowGenericError tells the caller to show its generic
    /// error.
    /// </summary>
    public static PluginWeb_ShareCommitResult FailedCritical()
    {
        return new PluginWeb_ShareCommitResult { CommitSuccess = false, ShowGenericError = true, UserFriendlyMessage = string.Empty };
    }

    /// <summary>
    /// The message defaults to empty, and an explicit null is kept as null.
    /// </summary>
    public static PluginWeb_ShareCommitResult Failed(string userMessage = "")
    {
        return new PluginWeb_ShareCommitResult
        {
            CommitSuccess = false,
            ShowGenericError = false,
            UserFriendlyMessage = userMessage
        };
    }
}
