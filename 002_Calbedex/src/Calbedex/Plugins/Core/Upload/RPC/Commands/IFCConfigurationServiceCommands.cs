/*
 * Acts as the commit handler for choosing an IFC configuration and forwards all calls to
 * IfcConfigurationService. The selection travels as a plain string: Initialize returns a list of
 * strings, CanCommit and Commit take a single one, and GetCurrentlySelectedIFCConfig reads back
 * the current choice.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    [Command]
    class IFCConfigurationServiceCommands : CommandModule, ICommitHandler<string, List<string>>
    {
        public override string CommandsNamespace => StringResolver.ResolveString(-1736898547);
        readonly IfcConfigurationService _instance;

        internal IFCConfigurationServiceCommands(IfcConfigurationService instance)
        {
            _instance = instance;
        }

        public void Commit(string obj)
        {
            _instance.Commit(obj);
        }

        public bool CanCommit(string obj)
        {
            return _instance.CanCommit(obj);
        }

        public List<string> Initialize()
        {
            return _instance.Initialize();
        }

        public string GetCurrentlySelectedIFCConfig()
        {
            return _instance.GetCurrentlySelectedIfcConfiguration();
        }
    }
}
