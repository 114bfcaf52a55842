using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;

namespace Calbedex.Plugins.Revit
{
    /// <summary>
    /// Provides an external command to add new print sizes to the Print dialog.
    /// </summary>
    [Autodesk.Revit.Attributes.Regeneration(RegenerationOption.Manual)]
    [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
    public class ADSetPrintsettings : IExternalCommand
    {
        /// <summary>
        ///  Command to add new print sizes to the print dialog.
        /// </summary>
        /// <param name="doc">the revit document</param>
        private void ADExample(Document doc)
        {
            // A random suffix keeps the saved setting name distinct from ones saved by earlier
            // runs in the same document.
            string printSettingNameBase = "YourCompany Print ";
            int rand = new Random().Next();
            string printSettingName = printSettingNameBase + rand;
            using (var transaction = new Transaction(doc, "Configure XML custom print setting")){
                transaction.Start();
                PrintManager printManager = doc.PrintManager;
                
                // Make the current print settings In-Session settings
                printManager.PrintSetup.CurrentPrintSetting = printManager.PrintSetup.InSession;
                
                // Save the current print settings (the In-Session settings) to a custom print setting with the above automatically generated name
                printManager.PrintSetup.SaveAs(printSettingName);
                
                // Retrieve the new print setting from the document
                FilteredElementCollector printSettings = new FilteredElementCollector(doc);
                // The setting just saved is found again by name, so that PrintParameters can be
                // edited on the stored element.
                printSettings.OfClass(typeof(PrintSetting));
                PrintSetting ourPrintSetting = null;
                foreach (PrintSetting setting in printSettings.ToElements())
                {
                    if (setting.Name == printSettingName)
                    {
                        ourPrintSetting = setting;
                        break;
                    }
                }
                
                // Load our print setting
                printManager.PrintSetup.CurrentPrintSetting = ourPrintSetting;
                printManager.Apply();
    
                // Make some changes to the current print parameters.
                ourPrintSetting.PrintParameters.PaperPlacement = PaperPlacementType.Center;
                ourPrintSetting.PrintParameters.ZoomType = ZoomType.FitToPage;
    
                // Save the print setting
                printManager.PrintSetup.Save();
    
                // Commit the changes to the database
                transaction.Commit();
            }
        }
        
        /// <summary>
        /// Runs an external command
        /// </summary>
        /// <param name="cmdData"></param>
        /// <param name="msg"></param>
        /// <param name="elems"></param>
        /// <returns></returns>
        public Result Execute(
          ExternalCommandData cmdData,
          ref string msg,
          ElementSet elems)
        {
            try
            {
                var doc = cmdData.Application.ActiveUIDocument.Document;
                ADExample(doc);
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                // The message and stack trace are handed back through msg, which Revit shows to
                // the user on failure.
                msg = ex.Message + Environment.NewLine + ex.StackTrace;
                return Result.Failed;
            }
        }
    }
}
