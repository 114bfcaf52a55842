/*
 * Prepares a Revit document's print setup by switching to a named print setting and forcing fixed
 * placement, zoom, margin, hidden-line and color parameters. If the named setting is missing, it
 * is created from the in-session setting. RestorePrintSetting deletes the named setting and
 * switches back to the setting that GetPrintManager recorded, so it belongs after
 * ConfigurePrintSettings. EnableHiddenLines and DisableHiddenLines change hidden-line processing
 * on the current setting and save it, and they start no transaction themselves.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;

/// <summary>
/// The current setting is stored in one static field shared by all documents, so
/// RestorePrintSetting can switch back. Each GetPrintManager call overwrites it, unless the
/// temporary setting is current.
/// </summary>
public static class PrintSettingsHelper
{
    #region Fields
    private static IPrintSetting? s_previousPrintSetting;
    #endregion Fields

    #region Methods
    /// <summary>
    /// Scans every PrintSetting in the document and returns the first whose name matches exactly,
    /// case-sensitively, or null if none does.
    /// </summary>
    public static PrintSetting? FindPrintSetting(Document document, string name)
    {
        foreach (PrintSetting printSetting in new FilteredElementCollector(document).OfClass(typeof(PrintSetting)).Cast<PrintSetting>())
        {
            if (printSetting.Name == name)
                return printSetting;
        }

        return null;
    }//FindPrintSetting()

    public static bool ConfigurePrintSettings(Document document)
    {
        using (Transaction transaction = new Transaction(document, StringTable.kjf(1874184811)))
        {
            transaction.Start();
            PrintManager? printManager = GetPrintManager(document);
            // Rolling back before returning leaves the document unchanged when the print manager
            // could not be read.
            if (printManager == null)
            {
                transaction.RollBack();
                return false;
            }

            PrintSetting? printSetting = FindPrintSetting(document, StringTable.kjf(1874168224));
            // When the named setting is missing, the in-session setting is saved under that name
            // at presentation raster quality, then looked up again.
            if (printSetting == null)
            {
                printManager.PrintSetup.CurrentPrintSetting = printManager.PrintSetup.InSession;
                printManager.PrintSetup.CurrentPrintSetting.PrintParameters.RasterQuality = RasterQualityType.Presentation;
                printManager.PrintSetup.SaveAs(StringTable.kjf(1874168224));
                printSetting = FindPrintSetting(document, StringTable.kjf(1874168224));
            }

            // If making the named setting current or applying it throws, the in-session setting is
            // used instead at presentation quality, so the parameters below are still set.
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

            PrintParameters printParameters = printManager.PrintSetup.CurrentPrintSetting.PrintParameters;
            // The five parameters are written and saved only when at least one differs, so no save
            // happens when the setting already matches.
            if (printParameters.PaperPlacement != PaperPlacementType.LowerLeft
                || printParameters.ZoomType != ZoomType.FitToPage
                || printParameters.MarginType != MarginType.NoMargin
                || printParameters.HiddenLineViews != HiddenLineViewsType.VectorProcessing
                || printParameters.ColorDepth != ColorDepthType.Color)
            {
                printParameters.PaperPlacement = PaperPlacementType.LowerLeft;
                printParameters.ZoomType = ZoomType.FitToPage;
                printParameters.MarginType = MarginType.NoMargin;
                printParameters.HiddenLineViews = HiddenLineViewsType.VectorProcessing;
                printParameters.ColorDepth = ColorDepthType.Color;
                try
                {
                    // An InvalidOperationException from Save is swallowed, and the method still
                    // commits and returns true.
                    printManager.PrintSetup.Save();
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                {
                }
            }

            transaction.Commit();
            return true;
        }
    }//ConfigurePrintSettings()

    /// <summary>
    /// Makes the named setting current so that Delete removes it, then switches to the earlier
    /// recorded setting, if there is one. Any exception is only logged at trace level and never
    /// reaches the caller.
    /// </summary>
    public static void RestorePrintSetting(Document document)
    {
        try
        {
            using (Transaction transaction = new Transaction(document, StringTable.kjf(1874168131)))
            {
                transaction.Start();
                PrintSetting? printSetting = FindPrintSetting(document, StringTable.kjf(1874168224));
                if (printSetting != null)
                {
                    PrintManager printManager = document.PrintManager;
                    printManager.PrintSetup.CurrentPrintSetting = printSetting;
                    printManager.PrintSetup.Delete();
                    // The recorded setting is not cleared here, so a later restore reuses the same
                    // value.
                    if (s_previousPrintSetting != null)
                        document.PrintManager.PrintSetup.CurrentPrintSetting = s_previousPrintSetting;
                }

                transaction.Commit();
            }
        }
        catch (Exception exception)
        {
            FileLogger.Trace(StringTable.kjf(1874168168), exception);
        }
    }//RestorePrintSetting()

    /// <summary>
    /// Tells the user that the print settings could not be prepared (the document gave no print
    /// manager), with the message that GetPrintManager logs for it.
    /// </summary>
    public static void DisplayTrayPane()
    {
        Autodesk.Revit.UI.TaskDialog.Show(Calbedex.Resources.AddIn_name, StringTable.kjf(1874168102), Autodesk.Revit.UI.TaskDialogCommonButtons.Ok);
    }//DisplayTrayPane()

    /// <summary>
    /// Logs an error and returns null when reading the print manager throws. A null print manager
    /// is also returned as null, without logging.
    /// </summary>
    private static PrintManager? GetPrintManager(Document document)
    {
        try
        {
            PrintManager printManager = document.PrintManager;
            // Records the setting that is current before any change.
            if (printManager != null && !(printManager.PrintSetup.CurrentPrintSetting is PrintSetting current && current.Name == StringTable.kjf(1874168224)))
                s_previousPrintSetting = printManager.PrintSetup.CurrentPrintSetting;

            return printManager;
        }
        catch (Exception exception)
        {
            FileLogger.Error(StringTable.kjf(1874168102), exception);
            return null;
        }
    }//GetPrintManager()

    /// <summary>
    /// Sets raster processing for hidden-line views on the current setting. An
    /// InvalidOperationException from Save or Apply is ignored.
    /// </summary>
    public static void EnableHiddenLines(Document document)
    {
        PrintManager? printManager = document.PrintManager;
        if (printManager == null)
            return;

        printManager.PrintSetup.CurrentPrintSetting.PrintParameters.HiddenLineViews = HiddenLineViewsType.RasterProcessing;
        try
        {
            printManager.PrintSetup.Save();
            printManager.Apply();
        }
        catch (Autodesk.Revit.Exceptions.InvalidOperationException)
        {
        }
    }//EnableHiddenLines()

    /// <summary>
    /// Switches hidden-line views back to vector processing, the same value ConfigurePrintSettings
    /// sets.
    /// </summary>
    public static void DisableHiddenLines(Document document)
    {
        PrintManager? printManager = document.PrintManager;
        if (printManager == null)
            return;

        printManager.PrintSetup.CurrentPrintSetting.PrintParameters.HiddenLineViews = HiddenLineViewsType.VectorProcessing;
        try
        {
            printManager.PrintSetup.Save();
            printManager.Apply();
        }
        catch (Autodesk.Revit.Exceptions.InvalidOperationException)
        {
        }
    }//DisableHiddenLines()
    #endregion Methods
}//PrintSettingsHelper
