/*
 * A Revit command that uploads the active model. It hooks a dialog handler, stores the document
 * units for SheetExporter, and asks ExportGuard whether export may start. It then runs
 * UploadWindowTransaction inside a transaction and commits only when the upload succeeds. Whatever
 * the outcome, the finally block unhooks the handler, ends the export, purges released API objects
 * and disposes the document.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{
    /// <summary>
    /// Upload the model and it's property etc as a .bex file.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public partial class BexExport : IExternalCommand
    {
        /// <inheritdoc/>
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            // The document is fetched before the try block so the finally block can use it; an
            // exception here goes straight to Revit.
            Document document = cmdData.Application.ActiveUIDocument.Document;
            try
            {
                // The handler is attached before any export work and detached in finally, so it
                // never outlives the command.
                cmdData.Application.DialogBoxShowing += SheetExporter.OnDialogBoxShowing;
                
                SheetExporter.Units = document.GetUnits();

                // When the guard refuses, its status text is shown and Failed is returned; the
                // finally block still calls EndExport.
                if (!ExportGuard.ExportDocument(document))
                {
                    ExportGuard.ShowExportStatusText();
                    return Result.Failed;
                }

                Result uploadResult;
                using (Transaction tran = new Transaction(document, "Upload Revit Model"))
                {
                    tran.Start();

                    uploadResult = UploadWindowTransaction(cmdData, document);
                    
                    // On any result other than Succeeded the transaction is disposed without a
                    // commit, which rolls back its changes.
                    if (uploadResult == Result.Succeeded) tran.Commit();
                }
                return uploadResult;
            }
            catch (Exception ex)
            {
                // Revit receives the exception text and stack trace through msg, together with the
                // Failed result.
                msg = ex.Message + $" {Environment.NewLine}Stacktrace: " + ex.StackTrace;
                return Result.Failed;
            }
            finally
            {
                cmdData.Application.DialogBoxShowing -= SheetExporter.OnDialogBoxShowing;
                ExportGuard.EndExport(document);
                cmdData.Application.Application.PurgeReleasedAPIObjects();
                // The document is disposed last, after EndExport and the purge have used it.
                document.Dispose();
            }
        }
    }
}
