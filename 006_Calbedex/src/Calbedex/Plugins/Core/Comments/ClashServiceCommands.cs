/*
 * Exposes clash-test operations under the "Clash" command namespace by forwarding each call
 * unchanged to the ClashCommandSet given at construction, while the PluginHost goes to the base
 * AbstractServiceCommand. Each public method is a one-line delegation, so selecting, listing,
 * importing, reading metadata and fetching batch results all happen in the command set.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Comments
{
    internal class ClashServiceCommands : AbstractServiceCommand
    {
        private readonly ClashCommandSet _command;

        internal ClashServiceCommands(ClashCommandSet command, PluginHost host) : base(host)
        {
            _command = command;
        }

        public override string CommandsNamespace => "Clash";

        public static ClashServiceCommands GetClashServiceCommands(ClashCommandSet command, PluginHost host)
        {
            return new ClashServiceCommands(command, host);
        }

        public void SelectClashTest()
        {
            _command.SelectClashFunction();
        }

        public List<ClashTests> GetClashTests()
        {
            var clashDirs = _command.GetAllClashTests();
            return clashDirs;
        }

        public void OpenImportClashWindow(string clashId, string clashName)
        {
            _command.ImportClash(clashId, clashName);
        }

        public ClashTestModel GetClashTestMetaData(string clashID)
        {
            return _command.GetClashTestMetaData(clashID);
        }

        /// <summary>
        /// The start and end indexes are passed through unchecked, so the command set decides how
        /// the range bounds are read and what happens when they are out of range.
        /// </summary>
        public List<ClashResultModel> GetBatchClashResult(string clashID, int startIndex, int endIndex)
        {
            return _command.GetBatchClashResult(clashID, startIndex, endIndex);
        }
    }
}
