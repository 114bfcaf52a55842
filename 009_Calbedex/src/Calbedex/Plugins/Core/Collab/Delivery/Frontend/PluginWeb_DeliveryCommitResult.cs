/*
 * Outcome of a delivery commit: whether it succeeded, whether a generic error should be shown, and
 * a message for the user. The three factories each produce one fixed combination.
 */
namespace Calbedex.Plugins.Core.Collab.Delivery.Frontend
{
	public class PluginWeb_DeliveryCommitResult
	{
		private bool _commitSuccess;

		private bool _showGenericError;

		private string _userFriendlyMessage;

		public bool CommitSuccess
		{
			get
			{
				return _commitSuccess;
			}
			set
			{
				_commitSuccess = value;
			}
		}

		public bool ShowGenericError
		{
			get
			{
				return _showGenericError;
			}
			set
			{
				_showGenericError = value;
			}
		}

		public string UserFriendlyMessage
		{
			get
			{
				return _userFriendlyMessage;
			}
			set
			{
				_userFriendlyMessage = value;
			}
		}

		public static PluginWeb_DeliveryCommitResult Success()
		{
			return new PluginWeb_DeliveryCommitResult
			{
				CommitSuccess = true,
				ShowGenericError = false,
				UserFriendlyMessage = string.Empty
			};
		}

		/// <summary>
		/// A failure with ShowGenericError set and an empty message.
		/// </summary>
		public static PluginWeb_DeliveryCommitResult FailedCritical()
		{
			return new PluginWeb_DeliveryCommitResult
			{
				CommitSuccess = false,
				ShowGenericError = true,
				UserFriendlyMessage = string.Empty
			};
		}

		/// <summary>
		/// A failure without the generic-error flag; the message is whatever the caller passes, an
		/// empty string by default, and a null argument is stored as null.
		/// </summary>
		public static PluginWeb_DeliveryCommitResult Failed(string userMessage = "")
		{
			PluginWeb_DeliveryCommitResult obj = new PluginWeb_DeliveryCommitResult
			{
				CommitSuccess = false,
				ShowGenericError = false
			};
			obj.UserFriendlyMessage = userMessage;
			return obj;
		}
	}
}
