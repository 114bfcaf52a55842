/*
 * A client service whose methods each hand their own reflected method and their arguments, packed
 * as an object array, to SendNotification. ClientServiceNamespace is overridden here and again in
 * derived services. This separates notifications by service, while the method identity tells one
 * call from another.
 */
using System;
using System.Reflection;

namespace Calbedex.Plugins.Core.Shared.Services
{

    public class BaseClientService : RemoteCallClient
    {
        public override string ClientServiceNamespace => "Calbedex.Plugins.Core.Shared.Services";

        //Layout stuff
        public void ReloadPage() => SendNotification(MethodBase.GetCurrentMethod(), Array.Empty<object>());
        public void LockPage() => SendNotification(MethodBase.GetCurrentMethod(), Array.Empty<object>());
        public void UnlockPage() => SendNotification(MethodBase.GetCurrentMethod(), Array.Empty<object>());
        /// <summary>
        /// Arguments go into the array in parameter order. The enum and the int are boxed as
        /// objects.
        /// </summary>
        public void SendMessage(string translatedMessage, Notifier.NotificationKind notificationType, int timeout) => SendNotification(MethodBase.GetCurrentMethod(), new object[] { translatedMessage, notificationType, timeout });
        //Window stuff
        public void ConfirmWindowClose() => SendNotification(MethodBase.GetCurrentMethod(), Array.Empty<object>());
    }
}
