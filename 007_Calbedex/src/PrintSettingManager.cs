/*
 * Switches a Revit document to a print setting named CALBEDEX_DEV that is tuned for raster output,
 * and later deletes it and puts back the setting that was current before.
 * EnsureRasterPrintSettings creates or selects that setting inside its own transaction, and
 * through GetPrintManager it stores the prior setting in a static field.
 * RestoreDefaultPrintSetting reads that field, so it reapplies a prior setting only after an
 * earlier Ensure call. EnableHiddenLines and DisableHiddenLines change hidden-line processing on
 * the current setting and open no transaction of their own.
 */
using System;
using System.Linq;
using System.Management;
using Autodesk.Revit.DB;
using IPrintSetting = Autodesk.Revit.DB.IPrintSetting;

public static class PrintSettingManager
{
    /// <summary>
    /// Static, so it is shared by every document and call; it holds the last current setting that
    /// wasn't CALBEDEX_DEV, so a second Ensure call doesn't replace the earlier setting with the
    /// dev one.
    /// </summary>
    private static IPrintSetting previousPrintSetting;

    public static PrintSetting FindPrintSetting(Document doc, string name)
    {
        PrintSetting result = default(PrintSetting);
        // Takes the first PrintSetting whose name matches exactly, with case sensitivity, or
        // yields null when none matches.
        foreach (PrintSetting item in from e in new FilteredElementCollector(doc).OfClass(typeof(PrintSetting)).Cast<PrintSetting>()
                 where e.Name == name
                 select e)
        {
            result = item;
            break;
        }

        if (result != null)
        {
            return result;
        }

        return null;
    }

    public static bool EnsureRasterPrintSettings(Document doc)
    {
        bool result = default(bool);
        using (Transaction transaction = new Transaction(doc, "setup print settings - dev :)"))
        {
            transaction.Start();
            // This call also records the current setting for the later restore; a null result
            // means the manager was missing or reading it threw, and the transaction is rolled
            // back before returning false.
            PrintManager printManager = GetPrintManager(doc);
            if (printManager == null)
            {
                transaction.RollBack();
                return false;
            }

            PrintSetting printSetting = FindPrintSetting(doc, "CALBEDEX_DEV");
            // When the dev setting is missing, the in-session setting is made current with
            // Presentation raster quality and saved under that name, then looked up again so
            // printSetting refers to the new element.
            if (printSetting == null)
            {
                printManager.PrintSetup.CurrentPrintSetting =
                    printManager.PrintSetup.InSession;
                printManager.PrintSetup.CurrentPrintSetting.PrintParameters.RasterQuality =
                    RasterQualityType.Presentation;
                printManager.PrintSetup.SaveAs("CALBEDEX_DEV");
                printSetting = FindPrintSetting(doc, "CALBEDEX_DEV");
            }

            // If selecting or applying the named setting throws, the code falls back to the
            // in-session setting with the same raster quality, so the checks below still act on a
            // current setting.
            try
            {
                printManager.PrintSetup.CurrentPrintSetting = printSetting;
                printManager.Apply();
            }
            catch
            {
                printManager.PrintSetup.CurrentPrintSetting = printManager.PrintSetup.InSession;
                printManager.PrintSetup.CurrentPrintSetting.PrintParameters.RasterQuality = RasterQualityType.Presentation;
                printManager.Apply();
            }

            // The five parameters are written and saved only when at least one of them differs, so
            // a setting that already matches is left untouched.
            if (printManager.PrintSetup.CurrentPrintSetting.PrintParameters.PaperPlacement !=
                PaperPlacementType.Center ||
                printManager.PrintSetup.CurrentPrintSetting.PrintParameters.ZoomType != ZoomType.FitToPage ||
                printManager.PrintSetup.CurrentPrintSetting.PrintParameters.MarginType != MarginType.NoMargin ||
                printManager.PrintSetup.CurrentPrintSetting.PrintParameters.HiddenLineViews !=
                HiddenLineViewsType.RasterProcessing ||
                printManager.PrintSetup.CurrentPrintSetting.PrintParameters.ColorDepth != ColorDepthType.Color)
            {
                printManager.PrintSetup.CurrentPrintSetting.PrintParameters.PaperPlacement =
                    PaperPlacementType.Center;
                printManager.PrintSetup.CurrentPrintSetting.PrintParameters.ZoomType = ZoomType.FitToPage;
                printManager.PrintSetup.CurrentPrintSetting.PrintParameters.MarginType = MarginType.NoMargin;
                printManager.PrintSetup.CurrentPrintSetting.PrintParameters.HiddenLineViews =
                    HiddenLineViewsType.RasterProcessing;
                printManager.PrintSetup.CurrentPrintSetting.PrintParameters.ColorDepth = ColorDepthType.Color;

                // A Revit InvalidOperationException from Save is swallowed, so the transaction
                // still commits and true is returned; any other exception leaves the using block
                // uncommitted.
                try
                {
                    printManager.PrintSetup.Save();
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                {
                }
            }

            transaction.Commit();
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Deletes CALBEDEX_DEV by making it current and calling Delete, then reapplies the setting
    /// captured by GetPrintManager; any exception is logged at trace level and swallowed, and the
    /// transaction is disposed in finally whether or not it committed.
    /// </summary>
    public static void RestoreDefaultPrintSetting(Document doc)
    {
        Transaction transaction = default(Transaction);
        PrintSetting printSetting = default(PrintSetting);
        try
        {
            transaction = new Transaction(doc, "remove print settings - dev :)");
            transaction.Start();
            PrintSetting printSetting2 = FindPrintSetting(doc, "CALBEDEX_DEV");
            if (printSetting2 != null)
            {
                printSetting = printSetting2;
            }

            if (printSetting != null)
            {
                PrintManager printManager = doc.PrintManager;
                printManager.PrintSetup.CurrentPrintSetting = printSetting;
                printManager.PrintSetup.Delete();
                if (previousPrintSetting != null)
                {
                    doc.PrintManager.PrintSetup.CurrentPrintSetting = previousPrintSetting;
                }
            }

            transaction.Commit();
        }
        catch (Exception ex)
        {
            Logger.LogTrace("qad - Error in", ex);
        }
        finally
        {
            transaction?.Dispose();
        }
    }

    /// <summary>
    /// Returns null instead of throwing when reading the manager or its current setting fails.
    /// </summary>
    private static PrintManager GetPrintManager(Document doc)
    {
        try
        {
            PrintManager printManager = doc.PrintManager;
            if (printManager != null)
            {
                IPrintSetting currentSetting = printManager.PrintSetup.CurrentPrintSetting;
                PrintSetting namedSetting = currentSetting as PrintSetting;
                // Skipping the dev setting keeps previousPrintSetting on the setting that was
                // current before it; a current setting that isn't a named PrintSetting is stored
                // as well.
                if (namedSetting == null || namedSetting.Name != "CALBEDEX_DEV")
                {
                    previousPrintSetting = currentSetting;
                }
            }

            return printManager;
        }
        catch (Exception ex)
        {
            Logger.LogError("DxSetPrintSetupUtility.GetPrintManager - Error!", ex);
            return null;
        }
    }

    /// <summary>
    /// Sets vector processing for hidden-line views on the current setting; if Save throws
    /// InvalidOperationException, Apply is skipped and the error is swallowed.
    /// </summary>
    public static void EnableHiddenLines(Document doc)
    {
        PrintManager printManager = doc.PrintManager;
        if (printManager == null)
        {
            return;
        }

        printManager.PrintSetup.CurrentPrintSetting.PrintParameters.HiddenLineViews =
            HiddenLineViewsType.VectorProcessing;
        try
        {
            printManager.PrintSetup.Save();
            printManager.Apply();
        }
        catch (Autodesk.Revit.Exceptions.InvalidOperationException)
        {
        }
    }

    /// <summary>
    /// Works like EnableHiddenLines but sets raster processing, the same value
    /// EnsureRasterPrintSettings enforces.
    /// </summary>
    public static void DisableHiddenLines(Document doc)
    {
        PrintManager printManager = doc.PrintManager;
        if (printManager == null)
        {
            return;
        }

        printManager.PrintSetup.CurrentPrintSetting.PrintParameters.HiddenLineViews = HiddenLineViewsType.RasterProcessing;
        try
        {
            printManager.PrintSetup.Save();
            printManager.Apply();
        }
        catch (Autodesk.Revit.Exceptions.InvalidOperationException)
        {
        }
    }
}
