namespace Calbedex.Plugins.Core.Collab.Share.Frontend;

/// <summary>
/// Wraps results of commit calls
/// </summary>
internal class PluginWeb_ShareCommitResult
{
    /// <summary>
    /// The message stays empty because a success needs no text.
    /// </summary>
    public static PluginWeb_ShareCommitResult Success()
    {
        return new PluginWeb_ShareCommitResult
        {
            CommitSuccess = true,
            ShowGenericError = false,
            UserFriendlyMessage = string.Empty
        };
    }

    /// <summary>
    /// Sets the generic-error flag with no message, so the panel shows its own wording.
    /// </summary>
    public static PluginWeb_ShareCommitResult FailedCritical()
    {
        return new PluginWeb_ShareCommitResult
        {
            CommitSuccess = false,
            ShowGenericError = true,
            UserFriendlyMessage = string.Empty
        };
    }

    /// <summary>
    /// Ordinary failure: the generic error stays off, and the caller's message, empty by default,
    /// is what the user sees.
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

    /// <summary>
    /// Result of the commit itself
    /// </summary>
    public bool CommitSuccess { get; set; }

    /// <summary>
    /// Should a generic error be shown
    /// </summary>
    public bool ShowGenericError { get; set; }

    /// <summary>
    /// Error message to show for user
    /// </summary>
    public string UserFriendlyMessage { get; set; }
}
