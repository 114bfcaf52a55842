/*
 * Runs the Bex upload on the active document inside one transaction. The transaction is committed
 * only when the upload step returns Succeeded; any other result leaves it uncommitted, so
 * disposing it rolls it back.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{
	[Transaction(TransactionMode.Manual)]
	[Regeneration(RegenerationOption.Manual)]
	public partial class BexExport : IExternalCommand
	{
		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			var document = commandData.Application.ActiveUIDocument.Document;

			try
			{
				commandData.Application.DialogBoxShowing += RevitHelpers.OnTaskDialogShowing;

				var units = document.GetUnits();
				RevitHelpers.SetActiveUnits(units);

				// Without suitable raster print settings, the command stops before any transaction
				// is opened.
				if (!PrintSettingManager.EnsureRasterPrintSettings(document))
				{
					PrintSettingManager.ShowPrintSettingsWarning();
					return Result.Failed;
				}

				using Transaction comments = new Transaction(document, "CalbedexPluginBexUpload");

				comments.Start();
				var result = UploadWindowTransaction(document);
				if (result == Result.Succeeded)
					comments.Commit();
				return result;
			}
			catch (Exception ex)
			{
				message = ex.Message + "\r\n" + ex.StackTrace;
				return Result.Failed;
			}
			finally
			{
				// On every exit, including exceptions and early failures, the handler is removed,
				// the print setting restored, released API objects purged and the document
				// disposed.
				commandData.Application.DialogBoxShowing -= RevitHelpers.OnTaskDialogShowing;
				PrintSettingManager.RestoreDefaultPrintSetting(document);
				commandData.Application.Application.PurgeReleasedAPIObjects();
				document.Dispose();
			}
		}

	}
}
