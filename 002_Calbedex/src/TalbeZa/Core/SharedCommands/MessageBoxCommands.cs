/*
 * Exposes a message box's contents and button clicks under the "messageBox" command namespace. A
 * host stores the box's header, body, icon and button list in MessageBoxInfo and assigns
 * OnMessageBoxButtonClickAction. GetMessageBoxInfo hands that data out, and
 * OnMessageBoxButtonClick forwards a clicked button's ID to the assigned callback.
 */
using TalbeZa.Core.SharedCommands;
using System;
using System.Collections.Generic;
using System.Web.UI;

namespace TalbeZa.Core.SharedCommands
{
    public partial class MessageBoxCommands : CommandModule
    {
        public sealed class MessageBoxButtonBinding
        {
            public string Label;
            public MessageBoxButtonType Kind;
            public Action ClickHandler;
        }
        public class MessageBoxComponentButtonInfo
        {
            public int ButtonID;
            public string ButtonText;
            public MessageBoxButtonType ButtonType;
        }
        public class MessageBoxComponentInfo
        {
            public List<MessageBoxComponentButtonInfo> MessageBoxButtonInfos; 
            public string MessageBoxHeaderText;
            public string MessageBoxBodyText;
            public MessageBoxIcon MessageBoxIconType;
        }
        public override string CommandsNamespace => "messageBox";

        public MessageBoxComponentInfo MessageBoxInfo;
        public Action<int> OnMessageBoxButtonClickAction;

        public MessageBoxComponentInfo GetMessageBoxInfo()
        {
            // Throws rather than returning null, so MessageBoxInfo has to be set before this is
            // called.
            var result = MessageBoxInfo;

            if (result == null)
            {
                throw new Exception("should not have happened - result is null");
            }
            return result;
        }
        public void OnMessageBoxButtonClick(int buttonID)
        {
            // Throws a NullReferenceException if no callback was assigned.
            OnMessageBoxButtonClickAction(buttonID);
        }
    }
}
