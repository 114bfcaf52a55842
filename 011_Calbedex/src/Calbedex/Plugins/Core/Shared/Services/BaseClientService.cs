using System.Reflection;

namespace Calbedex.Plugins.Core.Shared.Services
{
   public class BaseClientService : AbstractClientService
   {
      /* public methods. They are accessible as JavaScript functions in Angular
       * These are used to invoke changes to the Angular view. */

      public override string ClientServiceNamespace => "BaseClientServices";

      /// <summary>
      /// Each method forwards its own MethodBase to Call, so the C# method name is the JavaScript
      /// function name invoked in the Angular view; renaming a method breaks the client binding.
      /// </summary>
      public void ReloadPage()
      {
         Call(MethodBase.GetCurrentMethod());
      }

      public void LockPage()
      {
         Call(MethodBase.GetCurrentMethod());
      }

      public void UnlockPage()
      {
         Call(MethodBase.GetCurrentMethod());
      }

      /// <summary>
      /// Arguments are passed in declared order; the Angular side must accept the same order.
      /// </summary>
      public void SendMessage(string translatedMessage, NotificationTypes.NotificationType notificationType, int timeout)
      {
         Call(MethodBase.GetCurrentMethod(), translatedMessage, notificationType, timeout);
      }
      
      public void ConfirmWindowClose()
      {
         Call(MethodBase.GetCurrentMethod());
      }
   }
}
