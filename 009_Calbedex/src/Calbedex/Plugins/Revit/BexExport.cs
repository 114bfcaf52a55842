/*
 * Runs the export command inside one transaction, after it has configured the project's print
 * settings. If print configuration fails, it shows the tray pane and fails without opening the
 * transaction. The finally block runs on every path: it removes the dialog handler, restores the
 * print setting, purges released API objects and disposes the document.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

namespace Calbedex.Plugins.Revit {
	[Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]
	public partial class BexExport : IExternalCommand {
		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) {
			var doc = commandData.Application.ActiveUIDocument.Document;

			try {

				// Auto-dismissing of Revit dialogs lasts only while the command runs; the finally
				// block removes the handler.
				commandData.Application.DialogBoxShowing += RevitDocumentHelpers.AutoDismissDialog;
				var units = doc.GetUnits();

				RevitDocumentHelpers.SetProjectUnits(units);

				if(! PrintSettingsHelper.ConfigurePrintSettings(doc)) {
					PrintSettingsHelper.DisplayTrayPane();
					return Result.Failed;
				}

				using(Transaction trans = new Transaction(doc, "Export BEX")) {
					trans.Start();
					Result transResult = UploadWindowTransaction(doc);

					// Only Succeeded commits; any other result lets the using block roll back the
					// transaction.
					if(transResult == Result.Succeeded) {
						trans.Commit();
					}
					return transResult;
				}
			}
			catch(System.Exception exc) {
				message = exc.Message + " - Stacktrace: " + exc.StackTrace;
				return Result.Failed;
			}
			finally {
				commandData.Application.DialogBoxShowing -= RevitDocumentHelpers.AutoDismissDialog; //clean up event
				PrintSettingsHelper.RestorePrintSetting(doc);

				commandData.Application.Application.PurgeReleasedAPIObjects();
				doc.Dispose();
			}
		}


	}
}
