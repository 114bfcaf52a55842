/*
 * Revit command that builds a BEX export inside one transaction. It hooks a dialog suppressor,
 * schedules a units toggle and applies the plugin's print settings, returning early if that fails.
 * It then commits only when UploadWindowTransaction succeeds; otherwise disposing the uncommitted
 * transaction rolls it back. The finally block runs on every path, including the early failure: it
 * unhooks the handler, restores the print setting, purges released API objects and disposes the
 * document.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using System;
using System.Diagnostics;

namespace Calbedex.Plugins.Revit
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public partial class BexExport : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Document document = commandData.Application.ActiveUIDocument.Document;

            try
            {
                // Subscribed before any work so that dialogs raised during the export reach the
                // suppressor until the finally block removes it.
                commandData.Application.DialogBoxShowing += DialogSuppressor.Application_DialogBoxShowing;
                Units units = document.GetUnits();
                DialogSuppressor.ToggleUnitsAfterDelay(units);

                if (PrintSettingsHelper.ApplyPrintSettings(document) == false)
                {
                    PrintSettingsHelper.ShowApplyFailedMessage();
                    return Result.Failed;
                }

                using (Transaction t = new Transaction(document, "Create BEX"))
                {
                    t.Start();
                    Result result = UploadWindowTransaction(document);
                    if (result == Result.Succeeded)
                    {
                        t.Commit();
                    }
                    return result;
                }
            }
            catch (Exception e)
            {
                message = e.Message + "\n" + e.StackTrace;
                return Result.Failed;
            }
            finally
            {
                commandData.Application.DialogBoxShowing -= DialogSuppressor.Application_DialogBoxShowing;
                PrintSettingsHelper.RestorePrintSetting(document);
                commandData.Application.Application.PurgeReleasedAPIObjects();
                document.Dispose();
            }
        }
    }
}
