using System;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{
	[Transaction(TransactionMode.Manual)]
	[Regeneration(RegenerationOption.Manual)]
	public class ADSetPrintsettings : IExternalCommand
	{
		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			try
			{
				var document = commandData.Application.ActiveUIDocument.Document;
				ADExample(document);
				return Result.Succeeded;
			}
			catch (Exception ex)
			{
				message = ex.Message + "\r\n" + ex.StackTrace;
				return Result.Failed;
			}
		}

		private void ADExample(Document doc)
		{
			// The random suffix makes it unlikely that the clone's name matches a print setting
			// already in the document, since the lookup below takes the first setting with that
			// name.
			string cloneName = "NewNameHere" + new Random().Next();
			
			using (Transaction t = new Transaction(doc, "name here"))
			{
				t.Start();
				var pm = doc.PrintManager;

				// put us in the all-in-one print setup
				pm.PrintSetup.CurrentPrintSetting = pm.PrintSetup.InSession;

				// save a copy of the in-session print setup under the new name
				pm.PrintSetup.SaveAs(cloneName);

				// get our cloned print setup (or any print setup that if had) from the document
				var printSetup = new FilteredElementCollector(doc)
					.OfClass(typeof(PrintSetting))
					.Cast<PrintSetting>().FirstOrDefault(printSetupLocal => printSetupLocal.Name == cloneName);

				// set the current print setup to the print setup that we cloned
				pm.PrintSetup.CurrentPrintSetting = printSetup;

				// apply the current print setup
				pm.Apply();

				// modify it
				printSetup.PrintParameters.PaperPlacement = PaperPlacementType.Center;
				// These edits change the cloned setting. The Save call below writes them to the
				// document before the transaction commits.
				printSetup.PrintParameters.ZoomType = ZoomType.FitToPage;

				// save the print setup
				pm.PrintSetup.Save();

				t.Commit();
			}
		}
	}
}
