/*
 * Reports how a delivery commit ended through three fields, with three factory methods fixing the
 * usual combinations: Success, a critical failure that asks for the generic error, and a failure
 * with its own message.
 */
namespace Calbedex.Plugins.Core.Collab.Delivery.Frontend
{
    public class PluginWeb_DeliveryCommitResult
    {
        private bool commitSuccess;

        private bool showGenericError;

        private string userFriendlyMessage;

        public bool CommitSuccess
        {
            get => this.commitSuccess;
            set => this.commitSuccess = value;
        }

        public bool ShowGenericError
        {
            get => this.showGenericError;
            set => this.showGenericError = value;
        }

        public string UserFriendlyMessage
        {
            get => this.userFriendlyMessage;
            set => this.userFriendlyMessage = value;
        }

        /// <summary>
        /// Success always has an empty, non-null message and no generic error.
        /// </summary>
        public static PluginWeb_DeliveryCommitResult Success()
        {
            return new PluginWeb_DeliveryCommitResult
                   {
                       CommitSuccess = true, ShowGenericError = false, UserFriendlyMessage = string.Empty
                   };
        }

        /// <summary>
        /// Failure where the caller should show the generic error; the message is left empty.
        /// </summary>
        public static PluginWeb_DeliveryCommitResult FailedCritical()
        {
            return new PluginWeb_DeliveryCommitResult
                   {
                       CommitSuccess = false, ShowGenericError = true, UserFriendlyMessage = string.Empty
                   };
        }

        /// <summary>
        /// Failure without the generic error. Omitting the argument gives an empty message, but a
        /// null argument is stored as null, unlike the other two factories, which always store
        /// string.Empty.
        /// </summary>
        public static PluginWeb_DeliveryCommitResult Failed(string userMessage = "")
        {
            PluginWeb_DeliveryCommitResult result = new PluginWeb_DeliveryCommitResult
            {
                CommitSuccess = false, 
                ShowGenericError = false
            };
            result.UserFriendlyMessage = userMessage;            

            return result;
        }
    }
}
