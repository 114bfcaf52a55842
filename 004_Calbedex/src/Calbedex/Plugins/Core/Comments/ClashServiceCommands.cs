/*
 * Exposes clash-test operations of an injected IClashService as host commands, with every method
 * passing its arguments straight to that service and returning its result unchanged. The service
 * is kept in a readonly field set once at construction, either directly or through the static
 * factory, while the host goes to the base class.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Comments
{
    class ClashServiceCommands : AbstractServiceCommand
    {
        private readonly IClashService _command;

        internal ClashServiceCommands(IClashService command, IServiceHost host)
        : base(host)
        {
            _command = command;
        }

        public override string CommandsNamespace
        {
            // The namespace is rebuilt on each read by joining a fixed prefix and "Clash" with a
            // dot.
            get { return "File::\"QlSecurity.cs\".Line(5)" + "." + "Clash"; }
        }

        public static ClashServiceCommands GetClashServiceCommands(IClashService command, IServiceHost host)
        {
            return new ClashServiceCommands(command, host);
        }


        public void SelectClashTest()
        {
            _command.Refresh();
        }

        public List<ClashTests> GetClashTests()
        {
            return _command.GetClashTests();
        }

        public void OpenImportClashWindow(string clashId, string clashName)
        {
            _command.SetStatus(clashId, clashName);
        }

        public ClashTestModel GetClashTestMetaData(string clashID)
        {
            return _command.GetClashTest(clashID);
        }

        /// <summary>
        /// The start and end indices are forwarded without any check here, so callers must supply a
        /// range the service accepts.
        /// </summary>
        public List<ClashResultModel> GetBatchClashResult(string clashID, int startIndex, int endIndex)
        {
            return _command.GetClashResults(clashID, startIndex, endIndex);
        }


    }
}
