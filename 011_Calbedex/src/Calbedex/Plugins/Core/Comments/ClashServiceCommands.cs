/*
 * Exposes clash-test operations under the "Clash" command namespace, forwarding each call straight
 * to the IClashTestService given at construction without checking or transforming arguments or
 * results.
 */
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.Shared.Services;
using System.Collections.Generic;
using WinFormsApp = System.Windows.Forms.Application;

namespace Calbedex.Plugins.Core.Comments
{
    internal class ClashServiceCommands : AbstractServiceCommand
    {
        private readonly IClashTestService _command;
        public override string CommandsNamespace => "Clash";

        internal ClashServiceCommands(IClashTestService command, IServiceCommandHost host) : base(host)
        {
            _command = command;
        }

        /// <summary>
        /// Does the same as calling the constructor, with no caching, so each call returns a new
        /// instance.
        /// </summary>
        public static ClashServiceCommands GetClashServiceCommands(IClashTestService command, IServiceCommandHost host)
        {
            return new ClashServiceCommands(command, host);
        }


        public void SelectClashTest()
        {
           _command.SelectClashTest();
        }

        public List<ClashTests> GetClashTests()
        {
            return _command.GetClashTests();
        }

        /// <summary>
        /// Forwards both arguments to UpdateClashTest, and this method opens no window itself.
        /// </summary>
        public void OpenImportClashWindow(string clashId, string clashName)
        {
            _command.UpdateClashTest(clashId, clashName);
        }

        public ClashTestModel GetClashTestMetaData(string clashID)
        {
            return _command.GetClashTest(clashID);
        }

        /// <summary>
        /// Both indices are passed through unchecked, so any range validation is left to the
        /// service.
        /// </summary>
        public List<ClashResultModel> GetBatchClashResult(string clashID, int startIndex, int endIndex)
        { 
            return _command.GetClashResults(clashID, startIndex, endIndex);
        }


    }
}
