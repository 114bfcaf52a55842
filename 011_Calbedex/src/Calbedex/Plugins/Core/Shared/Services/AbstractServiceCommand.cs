/*
 * Base for service commands that keep the host given at construction and close the host's window
 * through it.
 */
namespace Calbedex.Plugins.Core.Shared.Services
{
   internal abstract class AbstractServiceCommand : AbstractCommands
   {
      private readonly IServiceHost _host;

      protected AbstractServiceCommand(IServiceHost host)
      {
         _host = host;
      }

      public void CloseWindow(bool refreshParent = false)
      {
         _host.GetWindow().CloseWindow();
      }
   }
}
