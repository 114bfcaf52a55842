/*
 * Base command set that holds the collab context and offers two close commands to the delivery and
 * share command sets.
 */
namespace Calbedex.Plugins.Core.Collab.Infrastructure
{
    internal abstract class AbstractCollabCommands : ModuleCommandSet
    {
        private readonly ICollabContext _host;

        protected AbstractCollabCommands(ICollabContext host)
        {
            _host = host;
        }

        public void CloseMainWindow()
        {
            _host?.ClosePlugin();
        }

        public void CloseActiveWindow()
        {
            var host = _host;
            // The null check covers only the host. The result of GetMainWindow is dereferenced
            // directly.
            host?.GetMainWindow().CloseActiveView();
        }
    }
}
