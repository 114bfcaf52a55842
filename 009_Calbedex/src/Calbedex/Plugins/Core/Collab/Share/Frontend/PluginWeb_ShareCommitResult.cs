/*
 * Outcome of a share commit: success, whether to show a generic error, and a user message. Success
 * has the flag off and an empty message; FailedCritical has the flag on and an empty message;
 * Failed leaves the flag off.
 */
namespace Calbedex.Plugins.Core.Collab.Share.Frontend
{
	internal class PluginWeb_ShareCommitResult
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

		public static PluginWeb_ShareCommitResult Success()
		{
			return new PluginWeb_ShareCommitResult
			{
				CommitSuccess = true,
				ShowGenericError = false,
				UserFriendlyMessage = string.Empty
			};
		}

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
		/// The message is taken as given, an empty string by default, and a null argument stays
		/// null.
		/// </summary>
		public static PluginWeb_ShareCommitResult Failed(string userMessage = "")
		{
			PluginWeb_ShareCommitResult obj = new PluginWeb_ShareCommitResult
			{
				CommitSuccess = false,
				ShowGenericError = false
			};
			obj.UserFriendlyMessage = userMessage;
			return obj;
		}
	}
}
