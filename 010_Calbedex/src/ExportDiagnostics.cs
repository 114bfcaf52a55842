/*
 * Exports one Revit view to DWG, DWF or DWFX, and builds text reports when the export keeps
 * failing. ExportView makes a first attempt. If that returns false, it logs a warning, changes the
 * DWF/DWFX options through DisableStrictMode and tries once more. A second false result makes
 * TryCollectAllData gather document, view, directory, drive and printer-file details, which are
 * logged as an error before a CalbedexUserException is thrown. BuildExportParameters stands apart:
 * it turns view export settings into a dictionary of string arrays.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Autodesk.Revit.DB;

/// <summary>
/// Exports views and gathers data related to failing
/// export operations.
/// </summary>
public static class ExportDiagnostics
{
    /// <summary>
    /// The result always holds "Angle", written with invariant culture so the decimal separator
    /// does not depend on the machine. "rmc" and "rmx" are added only when IsForMinMax is false.
    /// </summary>
    public static Dictionary<string, string[]> BuildExportParameters(ViewExportSettings localOptions)
    {
        var kwargs = new Dictionary<string, string[]>();
        kwargs["Angle"] = new string[] { localOptions.AngleInDegrees.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) };
        if (localOptions.IsForMinMax )
            return kwargs;
        // Both corners are first rotated by -Angle in the X-Z plane. Then max is negated, and both
        // points are rotated about Z by the same angle. Example with Angle 0: the rotations change
        // nothing, so rmc is Min and rmx is -Max.
        var min = GetRotatedPoint(localOptions.Min, -localOptions.Angle);
        var max = GetRotatedPoint(localOptions.Max, -localOptions.Angle);
        max *= -1;
        var transform = Transform3.CreateRotationZ(-localOptions.Angle);
        min = transform.Transform(min);
        max = transform.Transform(max);

        kwargs["rmc"] = new[] { min.ToString() };
        kwargs["rmx"] = new[] { max.ToString() };

        return kwargs;
    }

    /// <summary>
    /// Rotates the point in the X-Z plane and keeps Y; the angle is in radians, as Math.Cos and
    /// Math.Sin expect. Example: (1, 0, 0) at π/2 gives cos 0 and sin 1, so the result is (0, 0,
    /// 1).
    /// </summary>
    private static Point3 GetRotatedPoint(Point3 point, double angle)
    {
        var cosAngle = Math.Cos(angle);
        var sinAngle = Math.Sin(angle);
        return new Point3(point.X * cosAngle - point.Z * sinAngle,
            point.Y,
            point.Z * cosAngle + point.X * sinAngle);
    }


    /// <summary>
    /// The view must not be null, because Export reads view.Id or inserts it into a ViewSet. The
    /// method either returns after a successful export or throws. An unknown options type throws
    /// from the first Export call, before any retry.
    /// </summary>
    public static void ExportView(Document document, string filePath, string viewName, Autodesk.Revit.DB.View view, object exportOptions)
    {
        if (Export(document, filePath, viewName, view, exportOptions))
            return;

        // assume first error is caused by system performance, and retry
        ErrorReporter.Warning($"Export of view \"{view?.Name}\" to \"{filePath}\" failed, trying again", null);
        // This sets StopOnError to true on DWF and DWFX options before the second attempt. DWG
        // options go into the retry unchanged.
        DisableStrictMode(exportOptions);
        if (Export(document, filePath, viewName, view, exportOptions))
            return;

        // if failed twice, make error report
        var collectedErrors = TryCollectAllData(document, filePath, viewName, view, exportOptions);
        ErrorReporter.Error("Export of view failed twice, reporting error:" + Environment.NewLine + collectedErrors, null);

        // if the Revit Print command cannot finish, then these PDF's cannot be generated either
        throw new CalbedexUserException("Export of PDF failed - RVT file texts are most likely too small or too many font types or pages. Consider reviewing. View: " + view?.Name + " Target: " + filePath);
    }

    /// <summary>
    /// Sends the view to the Document.Export overload that fits the options type. DWG takes a list
    /// of element ids, while DWF and DWFX take a ViewSet. The result is Revit's success flag.
    /// </summary>
    private static bool Export(Document document, string filePath, string viewName, Autodesk.Revit.DB.View view, object exportOptions)
    {
        if (exportOptions is DWGExportOptions options)
        {
            var elementIds = new List<ElementId>();
            elementIds.Add(view.Id);
            return document.Export(filePath, viewName, elementIds, options);
        }
        if (exportOptions is DWFXExportOptions options1)
        {
            var viewSet = new ViewSet();
            viewSet.Insert(view);

            return document.Export(filePath, viewName, viewSet, options1);
        }
        if (exportOptions is DWFExportOptions options2)
        {
            var viewSet = new ViewSet();
            viewSet.Insert(view);

            return document.Export(filePath, viewName, viewSet, options2);
        }

        throw new NotImplementedException("Unknown PDF export options - View: " + view?.Name + " Target: " + filePath);
    }

    /// <summary>
    /// Every value is probed separately, and null document, view or options print as empty text
    /// through the null-conditional operators. The outer catch makes sure the method returns a
    /// string rather than throwing.
    /// </summary>
    private static string TryCollectAllData(Document document, string filePath, string viewName, Autodesk.Revit.DB.View view, object exportOptions)
    {
        try
        {
            string catchError = null;
            bool exists = false;
            bool tempFileCreated = false;
            string driveType = "unknown";
            string freeSpace = "unknown";

            // Any failure while probing the directory is logged, and the probe values keep
            // whatever they held at that point, so the report is still built.
            try
            {
                catchError = Path.Combine(filePath ?? String.Empty, viewName ?? String.Empty);
                exists = Directory.Exists(filePath);
                if (exists)
                {
                    // Writing and then deleting a file with a unique name tests write access
                    // without leaving anything behind. tempFileCreated turns true only once both
                    // steps succeed.
                    var tempFilePath = Path.Combine(filePath, Guid.NewGuid().ToString("N") + ".tmp");
                    File.WriteAllText(tempFilePath, string.Empty);
                    File.Delete(tempFilePath);
                    tempFileCreated = true;
                    var drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(filePath)));
                    driveType = drive.DriveType.ToString();
                    // Dividing by 1048576 (1024 × 1024) turns bytes into whole megabytes. For
                    // example, 5,368,709,120 bytes gives 5120 MB.
                    var freeMegabytes = drive.AvailableFreeSpace / 1048576L;
                    freeSpace = freeMegabytes.ToString(NumberFormatInfo.InvariantInfo) + " MB";
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.Error("Could not inspect target directory " + filePath + ": " + ex.Message, null);
            }

            // This is true for a null name or for a name containing any character that Windows
            // does not allow in file names.
            bool badFileName = viewName == null || viewName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0;
            // This is true only when the view belongs to the same document being exported.
            bool viewInDocument = view != null && document != null && view.Document != null && view.Document.Equals(document);

            var newLine = Environment.NewLine;
            return "In Document:" + newLine + "  Revit " + document?.Application?.VersionNumber + newLine
                + "  Revit " + document?.Application?.VersionBuild + newLine
                + String.Format("  Can write to target calling system: {0}. Target directory's length: {1}. Target directory exists: {2}. Write a temporary file to the directory: {3}. Created a temporary file in the directory: {4}.", catchError, badFileName, catchError?.Length, exists, tempFileCreated) + newLine
                + "Export settings collected:" + newLine
                + "  Export settings type is " + exportOptions?.GetType().Name + newLine
                + GetExportSettingsString(exportOptions) + newLine
                + String.Format("  Document is worksharing ({0}), detached ({1}), readonly ({2}), and editable ({3}).", document?.Title, document?.IsWorkshared, document?.IsDetached, document?.IsReadOnly, document?.IsModifiable) + newLine
                + String.Format("  The view to print is named ({0}), its id is \"{1}\" and is of type {2}, is a template ({3}), can be printed ({4}), and impacts the document ({5}).", view?.Name, view?.Id, view?.ViewType, view?.IsTemplate, view?.CanBePrinted, viewInDocument) + newLine
                + "  Target drive type is " + driveType + ", free space is " + freeSpace + newLine
                + "  " + GetPrinterSettingsString(exportOptions) + newLine
                + "Keep in mind that this data does not guarantee that the export will fail again (possibly failing due to performance).";
        }
        catch (Exception ex)
        {
            // If even the report cannot be built, the failure is logged and a fixed text is
            // returned, so ExportView still goes on to throw its user exception.
            ErrorReporter.Fatal("Could not properly gather data for failing trans2pdf print.", ex);
            return "No data could be collected.";
        }
    }

    private static string GetExportSettingsString(object exportOptions)
    {
        // DWGExportOptions is cast to ACADExportOptions to read FileVersion and SharedCoords.
        if (exportOptions is DWGExportOptions option)
        {
            return $"Export multiple views on the same sheet is {option.MergedViews}." +
                   $"DWG export FileVersion is {((ACADExportOptions)option).FileVersion}." +
                   $"shared coordinates are exported for Revit viewport objects is {((ACADExportOptions)option).SharedCoords}.";
        }

        if (exportOptions is DWFXExportOptions option1)
        {
            return $"DWFexport StopOnError is {option1.StopOnError}, ExportingAreas is {option1.ExportingAreas}, ExportObjectData is {option1.ExportObjectData}." +
                   $"ImageFormat is {option1.ImageFormat}, ImageQuality is {option1.ImageQuality}, PaperFormat is {option1.PaperFormat}, PortraitLayout is {option1.PortraitLayout}, CropBoxVisible is {option1.CropBoxVisible}";
        }

        if (exportOptions is DWFExportOptions option2)
        {
            return $"DWFexport StopOnError is {option2.StopOnError}, ExportingAreas is {option2.ExportingAreas}, ExportObjectData is {option2.ExportObjectData}." +
                   $"ImageFormat is {option2.ImageFormat}, ImageQuality is {option2.ImageQuality}, PaperFormat is {option2.PaperFormat}, PortraitLayout is {option2.PortraitLayout}, CropBoxVisible is {option2.CropBoxVisible}";
        }

        // Any other options type, including null, gets this fixed line.
        return "Export setting is neither DWG, DWF or DWFX";
    }

    /// <summary>
    /// Only DWFX options are checked. The method reports which of three fixed file names are
    /// missing from the Windows system directory, and any I/O error is turned into text instead of
    /// being thrown.
    /// </summary>
    private static string GetPrinterSettingsString(object exportOptions)
    {
        if (!(exportOptions is DWFXExportOptions))
            return "This export option does not support printers";
        try
        {

            String folder = Environment.SystemDirectory;
            var printerBins = new string[] { "PrnDWFD1.BIN", "PrnDWFDData1.DWF", "PrnDWFExtens1.DWF" };
            var missingFiles = new List<string>();

            foreach (var bin in printerBins)
            {
                if (!File.Exists(Path.Combine(folder, bin)))
                    missingFiles.Add(bin);
            }

            if (missingFiles.Count == 0)
            {
                return "None of the necessary printer bin-files are missing.";
            }
            else
            {
                return "The following DWF print bin-files are missing: " + String.Join(", ", missingFiles.ToArray());
            }
        }
        catch (Exception ex)
        {
            return "Experienced exception while verifying printer bin-files - " + ex.Message;
        }
    }

    /// <summary>
    /// Returns after the first matching type. Options of any other type are left as they were.
    /// </summary>
    private static void DisableStrictMode(object exportOptions)
    {
        if (exportOptions is DWFXExportOptions optionsx2)
        {
            optionsx2.StopOnError = true;
            return;
        }

        if (exportOptions is DWFExportOptions options1)
        {
            options1.StopOnError = true;
            return;
        }
    }
}
