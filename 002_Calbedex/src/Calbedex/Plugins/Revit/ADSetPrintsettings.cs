/*
 * A Revit command that saves the current in-session print setup as a new named print setting,
 * makes it current, and sets lower-left paper placement and zoom on it. All of this happens inside
 * one manual transaction. Execute runs this on the active document and reports any exception back
 * to Revit.
 */
using System;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class ADSetPrintsettings : IExternalCommand
    {
        private void ADExample(Autodesk.Revit.DB.Document doc)
        {
            // The random suffix keeps the new setting's name apart from existing ones; for
            // example, seed 12345 gives "ADPrinter12345".
            int seed = new Random().Next();
            string printConfigName = "ADPrinter" + seed;

            using (Transaction t = new Transaction(doc, "Create print settings"))
            {
                t.Start();
                PrintManager printManager = doc.PrintManager;

                // Making the in-session setup current first means SaveAs stores the settings
                // currently in use under the new name.
                printManager.PrintSetup.CurrentPrintSetting = printManager.PrintSetup.InSession;
                printManager.PrintSetup.SaveAs(printConfigName);

                // Finds the setting just saved by comparing element names with printConfigName;
                // the loop stops at the first match.
                FilteredElementCollector col = new FilteredElementCollector(doc);
                col.OfClass(typeof(PrintSetting));
                PrintSetting printSetting = null;
                foreach (PrintSetting ps2 in col.ToElements().Cast<PrintSetting>())
                {
                    if (ps2.Name == printConfigName)
                    {
                        printSetting = ps2;
                        break;
                    }
                }
                printManager.PrintSetup.CurrentPrintSetting = printSetting;
                printManager.Apply();

                // These edits go to the now-current setting, and Save writes them to it before the
                // transaction commits.
                printSetting.PrintParameters.PaperPlacement = Autodesk.Revit.DB.PaperPlacementType.LowerLeft;
                printSetting.PrintParameters.ZoomType = Autodesk.Revit.DB.ZoomType.Zoom;
                printManager.PrintSetup.Save();

                t.Commit();
            }
        }

        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            try
            {
                Autodesk.Revit.DB.Document doc = cmdData.Application.ActiveUIDocument.Document;

                ADExample(doc);

                return Autodesk.Revit.UI.Result.Succeeded;
            }
            catch (Exception ex)
            {
                // Revit receives the exception text and the stack trace through msg, together with
                // the Failed result.
                msg = ex.Message + $" {Environment.NewLine}Stacktrace: " + ex.StackTrace;
                return Autodesk.Revit.UI.Result.Failed;
            }
        }
    }
}
