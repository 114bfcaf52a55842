namespace TalbeZa.Core.SharedCommands
{
    public partial class MessageBoxCommands
    {
        /// <summary>The icon the page shows beside the message.</summary>
        public enum MessageBoxIconType2
        {
            Info,
            Information,
            Question,
            Warning,
            Error
        }

        /// <summary>How the page styles a message box button.</summary>
        public enum MessageBoxButtonType
        {
            Ok,
            Primary,
            Secondary
        }

        /// <summary>The button the user chose in a message box.</summary>
        public enum MessageBoxResult2
        {
            None,
            Yes,
            No,
            Cancel
        }
    }
}
