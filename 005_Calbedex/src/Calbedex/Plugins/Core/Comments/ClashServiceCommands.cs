/*
 * Exposes clash-test operations to JavaScript under the "clash" namespace by forwarding each call
 * to the IClashTestService given at construction. None of the methods add logic of their own. The
 * ServiceHost goes only to the base class, and the static factory simply calls the internal
 * constructor.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Comments;
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Shared.Utilities.Extensions;

namespace Calbedex.Plugins.Core.Comments
{
    class ClashServiceCommands : AbstractServiceCommand
    {
        #region Readonly Fields

        private readonly IClashTestService _command;

        #endregion

        #region Initialisation

        internal ClashServiceCommands(IClashTestService command, ServiceHost host)
            : base(host)
        {
            _command = command;
        }

        public static ClashServiceCommands GetClashServiceCommands(IClashTestService command, ServiceHost host)
        {
            return new ClashServiceCommands(command, host);
        }

        #endregion
        #region Public Methods - API Used by JavaScript.
        public override string CommandsNamespace => "clash";

        /// <summary>
        /// The only effect is the service's RefreshClashTests call. No test id is taken here.
        /// </summary>
        public void SelectClashTest()
        {
            _command.RefreshClashTests();
        }

        /// <summary>
        /// Get all clash tests
        /// </summary>
        public List<ClashTests> GetClashTests()
        {
            return _command.GetClashTests();
        }

        /// <summary>
        /// The clash id and name both go to the service unchanged, and the service loads the import
        /// window.
        /// </summary>
        public void OpenImportClashWindow(string clashId, string clashName)
        {
            _command.LoadImportClashWindow(clashId, clashName);
        }

        public ClashTestModel GetClashTestMetaData(string clashID)
        {
            return _command.GetClashTest(clashID);
        }
        /// <summary>
        /// The index range is passed through unchecked. The service decides whether endIndex is
        /// inclusive and what happens when it exceeds the result count.
        /// </summary>
        public List<ClashResultModel> GetBatchClashResult(string clashID, int startIndex, int endIndex)
        {
            return _command.GetClashResults(clashID, startIndex, endIndex);
        }
        #endregion
    }
}
