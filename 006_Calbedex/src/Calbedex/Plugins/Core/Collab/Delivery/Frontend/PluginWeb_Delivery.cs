using System.Collections.Generic;


namespace Calbedex.Plugins.Core.Collab.Delivery.Frontend
{
    /// <summary>
    /// Request sent from the delivery dialog on commit; all fields arrive as the UI set them and
    /// may be null.
    /// </summary>
    class PluginWeb_DeliveryCommitData : CommitRequestBase
    {
        string _deliveryName;
        string _deliveryDescription;
        DeliveryType _deliveryType;
        List<string> _shareWithDisciplines;

        public string DeliveryName
        {
            get
            {
                return _deliveryName;
            }
            set
            {
                _deliveryName = value;
            }
        }

        public string DeliveryDescription
        {
            get
            {
                return _deliveryDescription;
            }
            set
            {
                _deliveryDescription = value;
            }
        }

        public DeliveryType DeliveryType
        {
            get
            {
                return _deliveryType;
            }
            set
            {
                _deliveryType = value;
            }
        }

        /// <summary>
        /// List of discipline names to deliver to; null and empty are both passed through
        /// unchanged.
        /// </summary>
        public List<string> ShareWithDisciplines
        {
            get
            {
                return _shareWithDisciplines;
            }
            set
            {
                _shareWithDisciplines = value;
            }
        }
    }

    /// <summary>
    /// Holds the result of the commit frontend method which is passed back to the
    /// UI dialog. The UI displays a generic error box when the commit failed.
    /// </summary>
    public class PluginWeb_DeliveryCommitResult
    {
        /// <summary>
        /// The three flags are only meant to be set together through the factory methods below,
        /// which keep the combinations consistent.
        /// </summary>
        bool commitSuccess;
        bool showGenericError;
        string userFriendlyMessage;

        public bool CommitSuccess
        {
            get
            {
                return commitSuccess;
            }
            set
            {
                commitSuccess = value;
            }
        }

        public bool ShowGenericError
        {
            get
            {
                return showGenericError;
            }
            set
            {
                showGenericError = value;
            }
        }

        public string UserFriendlyMessage
        {
            get
            {
                return userFriendlyMessage;
            }
            set
            {
                userFriendlyMessage = value;
            }
        }

        /// <summary>
        /// Returns a CommitResult that will result in no errors being shown to the user, and
        /// will close the Commit dialog.
        /// </summary>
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
        /// Returns a CommitResult that will result in a generic Delivery warning box being displayed to the user.
        /// Has no effect on whether the dialog box is closed or not.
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
        /// Returns a CommitResult that will not cause a warning box to be displayed to the user.
        /// However, the message will be displayed in the Status text box.
        /// </summary>
        public static PluginWeb_DeliveryCommitResult Failed(string userMessage = "")
        {
            // UserFriendlyMessage is assigned after construction so a null argument is stored as
            // null rather than replaced.
            var result = new PluginWeb_DeliveryCommitResult()
            {
                CommitSuccess = false,
                ShowGenericError = false
            };

            result.UserFriendlyMessage = userMessage;

            return result;
        }
    }
}
