/*
 * Copies the session's in-memory print setup into a newly named saved print setting, then sets
 * that setting's paper placement to lower left and its zoom type to zoom, all in one transaction.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using System;
using System.Linq;

namespace Calbedex.Plugins.Revit {
	[Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]
	public class ADSetPrintsettings : IExternalCommand {

		private void ADExample(Document doc) {
			// The random suffix gives the saved setting a name that is unlikely to clash with an
			// existing one, because SaveAs needs a new name.
			var newPrintSettingName = "CalbedexPrintSettings" + new System.Random().Next().ToString();

			using (Transaction t = new Transaction(doc, "Set Print Settings")) {
				t.Start();
				PrintManager printManager = doc.PrintManager;
				// Makes the in-session setup current so that SaveAs copies those values.
				printManager.PrintSetup.CurrentPrintSetting = printManager.PrintSetup.InSession;
				printManager.PrintSetup.SaveAs(newPrintSettingName);
				FilteredElementCollector printSettingsCollector = new FilteredElementCollector(doc);
				printSettingsCollector.OfClass(typeof(PrintSetting));
				// The copy is found again by its exact name; if no match exists, the next steps
				// fail and the exception reaches Execute.
				PrintSetting newPrintSetting = printSettingsCollector.ToElements().Cast<PrintSetting>().FirstOrDefault(e => e.Name == newPrintSettingName);
				
				printManager.PrintSetup.CurrentPrintSetting = newPrintSetting;
				printManager.Apply();
				
				newPrintSetting.PrintParameters.PaperPlacement = PaperPlacementType.LowerLeft;
				newPrintSetting.PrintParameters.ZoomType = ZoomType.Zoom;

				// Save writes the changed parameters back to the current setting, which must
				// already be the new one.
				printManager.PrintSetup.Save();

				t.Commit();
			}

		}

		public Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, ElementSet elements) {

			try {
				var doc = commandData.Application.ActiveUIDocument.Document;
				ADExample(doc);

				return Result.Succeeded;
			}
			catch (Exception ex) {
				message = ex.Message + " - Stacktrace: " + ex.StackTrace;
				return Result.Failed;
			}
		}
	}}
