/*
 * Reports the outcome of a share commit: Success, FailedCritical, which shows a generic error with
 * an empty message, or Failed, which carries a message for the user.
 */
namespace Calbedex.Plugins.Core.Collab.Share.Frontend
{
	internal class PluginWeb_ShareCommitResult
	{
		public bool CommitSuccess { get; set; }
		public bool ShowGenericError { get; set; }
		public string UserFriendlyMessage { get; set; }

		public static PluginWeb_ShareCommitResult Success()
		{
			return new PluginWeb_ShareCommitResult
			{
				CommitSuccess = true,
				ShowGenericError = false,
				UserFriendlyMessage = string.Empty,
			};
		}

		public static PluginWeb_ShareCommitResult FailedCritical()
		{
			return new PluginWeb_ShareCommitResult
			{
				CommitSuccess = false,
				ShowGenericError = true,
				UserFriendlyMessage = string.Empty,
			};
		}

		/// <summary>
		/// The argument is stored as given, so an explicit null leaves UserFriendlyMessage null,
		/// unlike the empty string the other factories set.
		/// </summary>
		public static PluginWeb_ShareCommitResult Failed(string userMessage="")
		{
			var result = new PluginWeb_ShareCommitResult {CommitSuccess = false, ShowGenericError = false};
			result.UserFriendlyMessage = userMessage;
			return result;
		}
	}
}
