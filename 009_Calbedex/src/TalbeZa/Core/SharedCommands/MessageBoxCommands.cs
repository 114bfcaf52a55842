/*
 * Exposes the message box contents and its button clicks as commands under the MessageBoxCommands
 * namespace; the caller sets MessageBoxInfo and the click action beforehand.
 */
using System;
using System.Collections.Generic;

namespace TalbeZa.Core.SharedCommands
{
    public partial class MessageBoxCommands : PluginCommands
    {
        public MessageBoxComponentInfo MessageBoxInfo;
        public Action<int> OnMessageBoxButtonClickAction;
        public override string CommandsNamespace => "MessageBoxCommands";

        /// <summary>
        /// Throws instead of returning null when no message box contents have been set.
        /// </summary>
        public MessageBoxComponentInfo GetMessageBoxInfo()
        {
            if (MessageBoxInfo == null)
            {
                throw new Exception("No message info has been defined");
            }
            return MessageBoxInfo;
        }

        public void OnMessageBoxButtonClick(int buttonID)
        {
            // The action must be assigned before a click arrives; the button id is passed through
            // unchanged.
            OnMessageBoxButtonClickAction(buttonID);
        }

        public sealed class MessageBoxCommandData
        {
            public string Text;
            public MessageBoxButtonType ButtonType;
            public Action Callback;
        }

        /// <summary>
        /// One message box: its header, body and icon, plus buttons that are each identified by the
        /// ButtonID a click reports.
        /// </summary>
        public class MessageBoxComponentInfo
        {
            public List<MessageBoxComponentButtonInfo> MessageBoxButtonInfos;
            public string MessageBoxHeaderText;
            public string MessageBoxBodyText;
            public MessageBoxIconType2 MessageBoxIconType;
        }

        public class MessageBoxComponentButtonInfo
        {
            public int ButtonID;
            public string ButtonText;
            public MessageBoxButtonType ButtonType;
        }
    }
}
