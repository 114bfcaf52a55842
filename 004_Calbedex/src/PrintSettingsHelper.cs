/*
 * Manages a temporary Revit print setting named X400dpi_CALBEDEXLayout. ApplyPrintSettings finds
 * or creates it in one transaction, makes it current and forces centred, fit-to-page, no-margin,
 * vector hidden-line colour output. Through GetPrintManager it records the previously current
 * setting in a static field. RestorePrintSetting later deletes the temporary setting and
 * reinstates that recorded one, so it must follow ApplyPrintSettings. EnableHiddenLines and
 * DisableHiddenLines switch hidden-line processing on whatever setting is current and save it,
 * without opening a transaction.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;

public static class PrintSettingsHelper
{
    /// <summary>
    /// One slot shared by every document; only GetPrintManager writes it, and RestorePrintSetting
    /// reads it without clearing it.
    /// </summary>
    private static Autodesk.Revit.DB.IPrintSetting previousPrintSetting;
    
    public static PrintSetting FindPrintSetting(Autodesk.Revit.DB.Document document, string name)
    {
        // Exact, case-sensitive name match; the first match is returned, and null if there is
        // none.
        foreach (PrintSetting ps in new FilteredElementCollector(document).OfClass(typeof(PrintSetting)).Cast<PrintSetting>())
        {
            if (ps.Name == name)
            {
                return ps;
            }
        }
        return null;
    }

    public static bool ApplyPrintSettings(Autodesk.Revit.DB.Document document)
    {
        bool result = false;

        using (Transaction t = new Transaction(document, "CALBEDEXThemes_PrintSetting_Check"))
        {
            t.Start();
            // Called after Start and before any change to CurrentPrintSetting, so the captured
            // previous setting is the user's own; a null return rolls back and reports false.
            PrintManager printmanager = GetPrintManager(document);
            if (printmanager == null)
            {
                t.RollBack();
                return false;
            }

            PrintSetting printsetting = FindPrintSetting(document, "X400dpi_CALBEDEXLayout");

            // When missing, the in-session setup is made current with presentation quality, saved
            // under the name and looked up again to get the stored element.
            if (printsetting == null)
            {
                //set in use as new name
                printmanager.PrintSetup.CurrentPrintSetting = printmanager.PrintSetup.InSession;

                //alter new settings
                printmanager.PrintSetup.CurrentPrintSetting.PrintParameters.RasterQuality = RasterQualityType.Presentation;
                printmanager.PrintSetup.SaveAs("X400dpi_CALBEDEXLayout");

                printsetting = FindPrintSetting(document, "X400dpi_CALBEDEXLayout");
            }

            //fallback if setting fails, else apply setting
            try 
            {
                printmanager.PrintSetup.CurrentPrintSetting = printsetting;
                printmanager.Apply();
            }
            catch 
            {
                printmanager.PrintSetup.CurrentPrintSetting = printmanager.PrintSetup.InSession;
                printmanager.PrintSetup.CurrentPrintSetting.PrintParameters.RasterQuality = RasterQualityType.Presentation;
                printmanager.Apply();
            }

            // Parameters are written and saved only if at least one of the five differs, so a
            // setting that already matches is not saved again.
            if (printmanager.PrintSetup.CurrentPrintSetting.PrintParameters.PaperPlacement != PaperPlacementType.Center || printmanager.PrintSetup.CurrentPrintSetting.PrintParameters.ZoomType != ZoomType.FitToPage || printmanager.PrintSetup.CurrentPrintSetting.PrintParameters.MarginType != MarginType.NoMargin || printmanager.PrintSetup.CurrentPrintSetting.PrintParameters.HiddenLineViews != HiddenLineViewsType.VectorProcessing || printmanager.PrintSetup.CurrentPrintSetting.PrintParameters.ColorDepth != ColorDepthType.Color)
            {
                printmanager.PrintSetup.CurrentPrintSetting.PrintParameters.PaperPlacement = PaperPlacementType.Center;
                printmanager.PrintSetup.CurrentPrintSetting.PrintParameters.ZoomType = ZoomType.FitToPage;
                printmanager.PrintSetup.CurrentPrintSetting.PrintParameters.MarginType = MarginType.NoMargin;
                printmanager.PrintSetup.CurrentPrintSetting.PrintParameters.HiddenLineViews = HiddenLineViewsType.VectorProcessing;
                printmanager.PrintSetup.CurrentPrintSetting.PrintParameters.ColorDepth = ColorDepthType.Color;
                try
                {
                    printmanager.PrintSetup.Save();
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                {
                    // Not safe to save the print setup. Do nothing.
                }
            }
            // Only reached after every step above, which makes true mean the transaction
            // committed.
            t.Commit();
            result = true;
        }

        return result;
    }

    public static void RestorePrintSetting(Autodesk.Revit.DB.Document document)
    {
        // Any failure here is logged rather than thrown, and the transaction disposes without
        // commit.
        try
        {
            using (Transaction t = new Transaction(document, "CALBEDEXThemes_PrintSetting_Remove"))
            {
                t.Start();
                PrintSetting printsetting = FindPrintSetting(document, "X400dpi_CALBEDEXLayout");

                if (printsetting != null)
                {
                    PrintManager printmanager = document.PrintManager;
                    // Delete works on the current setting, so the temporary one must be made
                    // current first.
                    printmanager.PrintSetup.CurrentPrintSetting = printsetting;
                    printmanager.PrintSetup.Delete();

                    // If no previous setting was ever captured, the current setting is left as
                    // Revit sets it after the delete.
                    if (previousPrintSetting != null)
                        document.PrintManager.PrintSetup.CurrentPrintSetting = previousPrintSetting;
                }
                // Commits even when the temporary setting was not found, in which case nothing has
                // changed.
                t.Commit();
            }
        }
        catch (Exception ex)
        {
            DiagnosticLogger.LogTrace("CALBEDEXThemes_PrintSetting_Remove ERROR!!", ex);
        }
    }

    /// <summary>
    /// Besides returning the PrintManager, this overwrites previousPrintSetting each time it is
    /// called, unless the temporary setting is current, so restore never targets that setting.
    /// </summary>
    private static PrintManager GetPrintManager(Autodesk.Revit.DB.Document document)
    {
        try
        {
            PrintManager pm = document.PrintManager;

            if (pm != null && !(pm.PrintSetup.CurrentPrintSetting is PrintSetting current && current.Name == "X400dpi_CALBEDEXLayout"))
            {
                previousPrintSetting = pm.PrintSetup.CurrentPrintSetting;
            }
 
            return pm;                   
        }
        catch (Exception ex)
        {
            // Any exception is logged and turned into null, which ApplyPrintSettings treats as
            // failure.
            DiagnosticLogger.LogError("CALBEDEXThemes_PrintSetting_GetPrintManager ERROR!!", ex);
            return null;
        }
    }

    /// <summary>
    /// Raster processing is written to the current setting; if Save throws
    /// InvalidOperationException, Apply is skipped and the error is ignored.
    /// </summary>
    public static void EnableHiddenLines(Autodesk.Revit.DB.Document document)
    {
        PrintManager printmanager = document.PrintManager;
        if (printmanager == null)
            return;

        printmanager.PrintSetup.CurrentPrintSetting.PrintParameters.HiddenLineViews = HiddenLineViewsType.RasterProcessing;
        try
        {
            printmanager.PrintSetup.Save();
            printmanager.Apply();
        }
        catch (Autodesk.Revit.Exceptions.InvalidOperationException)
        {
            // Not safe to save the print setup. Do nothing.
        }
    }
    /// <summary>
    /// Restores vector processing, the same value ApplyPrintSettings enforces, with the same
    /// save-then-apply order and error handling.
    /// </summary>
    public static void DisableHiddenLines(Autodesk.Revit.DB.Document document)
    {
        PrintManager printmanager = document.PrintManager;
        if (printmanager == null)
            return;

        printmanager.PrintSetup.CurrentPrintSetting.PrintParameters.HiddenLineViews = HiddenLineViewsType.VectorProcessing;
        try
        {
            printmanager.PrintSetup.Save();
            printmanager.Apply();
        }
        catch (Autodesk.Revit.Exceptions.InvalidOperationException)
        {
            // Not safe to save the print setup. Do nothing.
        }
    }
}
