namespace TalbeZa.Core.SharedCommands
{
    public partial class MessageBoxCommands
    {
        public enum MessageBoxButtonType
        {
            Ok,
            Primary,
            Secondary,
        }

        public enum MessageBoxIconType2
        {
            Info,
            Information,
            Question,
            Warning,
            Error,
        }
    }
}
