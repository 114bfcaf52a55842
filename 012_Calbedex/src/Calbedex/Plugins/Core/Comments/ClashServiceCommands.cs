/*
 * Gives callers clash-test operations under the Clash namespace. Each call goes straight to the
 * IClashTestClient supplied at construction, and its result comes back unchanged, with no error
 * handling or unwrapping here.
 */
using System.Collections.Generic;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Comments
{
	internal class ClashServiceCommands : AbstractServiceCommand
	{
		internal ClashServiceCommands(IClashTestClient command, ServiceHost host) : base(host)
		{
			this._command = command;
		}

		public override string CommandsNamespace
		{
			get
			{
				return "Clash";
			}
		}

		/// <summary>
		/// A static factory that does the same as the internal constructor.
		/// </summary>
		public static ClashServiceCommands GetClashServiceCommands(IClashTestClient command, ServiceHost host)
		{
			return new ClashServiceCommands(command, host);
		}

		public void SelectClashTest()
		{
			// This only calls RefreshClashTests on the client; it takes no test id and selects
			// nothing.
			this._command.RefreshClashTests();
		}

		public List<ClashTests> GetClashTests()
		{
			return this._command.GetClashTests();
		}

		public void OpenImportClashWindow(string clashId, string clashName)
		{
			// This calls RenameClashTest with the given id and name; this method opens no window.
			this._command.RenameClashTest(clashId, clashName);
		}

		public ClashTestModel GetClashTestMetaData(string clashID)
		{
			return this._command.GetClashTest(clashID);
		}

		/// <summary>
		/// The index range is passed on exactly as given, so whether endIndex is inclusive and what
		/// happens with out-of-range values is left to the client.
		/// </summary>
		public List<ClashResultModel> GetBatchClashResult(string clashID, int startIndex, int endIndex)
		{
			return this._command.GetClashResults(clashID, startIndex, endIndex);
		}

		private readonly IClashTestClient _command;
	}
}
