/*
 * Revit command that creates a new print setting from the current in-session settings under a
 * random name, then gives it centred paper placement and zoom scaling. All steps run in one
 * transaction, and any exception goes back to Revit as a failure carrying its message and stack
 * trace.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Diagnostics;
using System.Linq;

namespace Calbedex.Plugins.Revit
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class ADSetPrintsettings : IExternalCommand
    {
        private void ADExample(Document doc)
        {
            // The random suffix gives each run a fresh setting name, which is also the key used to
            // find the saved element below.
            string Name = "calbedex_" + new Random().Next().ToString();

            using (Transaction t = new Transaction(doc, "Create new printsettings"))
            {
                t.Start();
                PrintManager printManager = doc.PrintManager;
                // Must set this property here, otherwise setting of print range will have undetermined outcome
                printManager.PrintSetup.CurrentPrintSetting = printManager.PrintSetup.InSession;
                printManager.PrintSetup.SaveAs(Name);

                PrintSetting printSetting = new FilteredElementCollector(doc)
                    .OfClass(typeof(PrintSetting)).Cast<PrintSetting>()
                    .FirstOrDefault(x => x.Name == Name);

                // The saved copy is made current so that the parameter changes and the Save call
                // below apply to it rather than to the in-session setting.
                printManager.PrintSetup.CurrentPrintSetting = printSetting;
                printManager.Apply();

                printSetting.PrintParameters.PaperPlacement = PaperPlacementType.Center;
                printSetting.PrintParameters.ZoomType = ZoomType.Zoom;

                printManager.PrintSetup.Save();
                t.Commit();
            }
        }

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                Document document = commandData.Application.ActiveUIDocument.Document;
                ADExample(document);
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                message = ex.Message + "\n" + ex.StackTrace;
                return Result.Failed;
            }
        }
    }
}
