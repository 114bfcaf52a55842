/*
 * Reports the outcome of a delivery commit through three factories: Success, FailedCritical, which
 * asks for a generic error and carries no message, and Failed, which carries a message for the
 * user.
 */
namespace Calbedex.Plugins.Core.Collab.Delivery.Frontend
{
	public class PluginWeb_DeliveryCommitResult
	{
		public bool CommitSuccess { get; set; }
		public bool ShowGenericError { get; set; }
		public string UserFriendlyMessage { get; set; }

		public static PluginWeb_DeliveryCommitResult Success()
		{
			return new PluginWeb_DeliveryCommitResult
			{
				CommitSuccess = true,
				ShowGenericError = false,
				UserFriendlyMessage = string.Empty,
			};
		}
		public static PluginWeb_DeliveryCommitResult FailedCritical()
		{
			return new PluginWeb_DeliveryCommitResult
			{
				CommitSuccess = false,
				ShowGenericError = true,
				UserFriendlyMessage = string.Empty,
			};
		}

		/// <summary>
		/// Unlike the other two factories, this one stores its argument as given, so an explicit
		/// null leaves UserFriendlyMessage null.
		/// </summary>
		public static PluginWeb_DeliveryCommitResult Failed(string userMessage="")
		{
			var result = new PluginWeb_DeliveryCommitResult {CommitSuccess = false, ShowGenericError = false};
			result.UserFriendlyMessage = userMessage;
			return result;
		}

	}
}
