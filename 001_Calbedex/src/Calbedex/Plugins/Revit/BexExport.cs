using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

namespace Calbedex.Plugins.Revit
{
    /// <summary>
    /// Exports the Revit Model in another format
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
    public partial class BexExport : IExternalCommand
    {
        /// <summary>
        /// This is the external command run by Revit on export
        /// </summary>
        /// <param name="cmdData"></param>
        /// <param name="msg"></param>
        /// <param name="elems"></param>
        /// <returns></returns>
        public Result Execute(ExternalCommandData cmdData,ref string msg, ElementSet elems)
        {
            Document doc = cmdData.Application.ActiveUIDocument.Document;
            try
            {
                #region Path & variables

                //Stops the user from seeing the "Pick new destination" boxes - We use our own instead.
                cmdData.Application.DialogBoxShowing += CyneLinExport.HandleDialogShowing;

                Units units = doc.GetUnits();
                CyneLinExport.ProjectUnits = units;

                // Export needs the document to show lengths in centimetres; otherwise the user is
                // told and nothing is exported.
                if (!DisplayStyleHelper.CheckForCm(doc))
                {
                    DisplayStyleHelper.NotUsingCm();
                    return Result.Failed;
                }

                #endregion

                // create a transaction for saving the temp model to disk
                using (Transaction saveTransaction = new Transaction(doc, "Revit Bex Export"))
                {
                    saveTransaction.Start();
                    var result = UploadWindowTransaction(cmdData, doc);
                    // Commit happens only on success. When the result is anything else, disposing
                    // the transaction rolls back the changes.
                    if (result == Result.Succeeded)
                    {
                        saveTransaction.Commit();
                    }
                    return result;
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message + Environment.NewLine + ex.StackTrace;
                return Result.Failed;
            }
            finally
            {
                cmdData.Application.DialogBoxShowing -= CyneLinExport.HandleDialogShowing;

                // The finally block runs on every path, including the early centimetre failure, so
                // display settings are always restored and the document is always disposed.
                DisplayStyleHelper.Restore(doc);

                cmdData.Application.Application.PurgeReleasedAPIObjects();

                doc.Dispose();
            }
        }
    }
}
