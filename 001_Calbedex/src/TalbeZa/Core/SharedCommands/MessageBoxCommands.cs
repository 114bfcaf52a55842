/*
 * Holds the message box content and a click callback, exposed under the "MessageBoxCommands"
 * namespace. Another part of the program must assign MessageBoxInfo and
 * OnMessageBoxButtonClickAction before the matching methods are called. A button click passes only
 * an integer ID on to that callback.
 */
using System;
using System.Collections.Generic;

namespace TalbeZa.Core.SharedCommands
{
    public partial class MessageBoxCommands : ServiceCommandsBase
    {
        public override string CommandsNamespace => "MessageBoxCommands";

        public MessageBoxComponentInfo MessageBoxInfo;
        public Action<int> OnMessageBoxButtonClickAction;

        public MessageBoxComponentInfo GetMessageBoxInfo()
        {
            // If no info has been assigned, this throws a plain Exception instead of returning
            // null.
            return MessageBoxInfo ?? throw new Exception("MessageBoxInfo not set");
        }
        public void OnMessageBoxButtonClick(int buttonID)
        {
            // There is no null check here. Calling this before the action is assigned throws a
            // NullReferenceException.
            this.OnMessageBoxButtonClickAction(buttonID);
        }

        public sealed class MessageBoxButtonDefinition
        {
            public string ButtonLabel;
            public MessageBoxButtons2 ButtonKind;
            public Action ClickAction;
        }

        public class MessageBoxComponentInfo
        {
            public List<MessageBoxComponentButtonInfo> MessageBoxButtonInfos;
            public string MessageBoxHeaderText;
            public string MessageBoxBodyText;
            public MessageBoxButtons MessageBoxIconType;
        }
        public class MessageBoxComponentButtonInfo
        {
            public int ButtonID;
            public string ButtonText;
            public MessageBoxButtons2 ButtonType;
        }
    }
}
