/*
 * Each method forwards its own MethodBase and its arguments, in parameter order, to Call. The
 * method's name and signature therefore define what is sent. ClientServiceNamespace returns
 * Core.Shared, and subclasses can override it.
 */
using System;
using System.Reflection;

namespace Calbedex.Plugins.Core.Shared.Services
{
    public class BaseClientService : ClientServiceBase
    {
        public override string ClientServiceNamespace
        {
            get
            {
                return "Core.Shared";
            }
        }

        public void ReloadPage()
        {
            // Methods with no parameters pass an empty array rather than null.
            Call(MethodBase.GetCurrentMethod(), Array.Empty<object>());
        }

        public void LockPage()
        {
            Call(MethodBase.GetCurrentMethod(), Array.Empty<object>());
        }

        public void UnlockPage()
        {
            Call(MethodBase.GetCurrentMethod(), Array.Empty<object>());
        }

        public void SendMessage(string translatedMessage, NotificationType notificationType, int timeout)
        {
            // The boxed arguments keep the declared parameter order: message, then notification
            // type, then timeout.
            Call(MethodBase.GetCurrentMethod(), new object[] { translatedMessage, notificationType, timeout });
        }

        public void ConfirmWindowClose()
        {
            Call(MethodBase.GetCurrentMethod(), Array.Empty<object>());
        }
    }
}
