/*
 * Exports one Revit view to DWG, DWFX or DWF and, on failure, gathers diagnostics about the
 * environment. ExportViewOrThrow calls TryExportView, which picks the Document.Export overload
 * from the runtime type of the options object. On a false result it logs, sets StopOnError on
 * DWF-family options and tries once more. If that also fails, it logs a report from
 * BuildDebugDetails and throws. BuildViewTransformValues is separate: it turns the corners and
 * angle in an aim object into keyed string values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using Autodesk.Revit.DB;

public static class ExportHelper
{
  /// <summary>
  /// Always fills the first key from jnm, formatted with invariant culture. When jnq is set, it
  /// returns that single entry and adds no corner keys.
  /// </summary>
  public static Dictionary<string, string[]> BuildViewTransformValues(
    aim options)
  {
    Dictionary<string, string[]> result = new();
    result[StringTable.qlt(-1170421444)] = [options.jnm.ToString(NumberFormatInfo.InvariantInfo)];
    if (options.jnq)
    {
      return result;
    }
    // Both corners are turned by -jnp about Y. The right corner is then negated, and both get a
    // second Y rotation by -jnp through Matrix2, so each corner is rotated twice in total.
    Vector3 leftCorner = TransformCornerFromTimestamp(options.jnn, -options.jnp);
    Vector3 rightCorner = TransformCornerFromTimestamp(options.jno, -options.jnp);
    rightCorner *= -1d;
    Matrix2 rotation = Matrix2.CreateRotationY(-options.jnp);
    leftCorner = rotation.TransformPoint(leftCorner);
    rightCorner = rotation.TransformPoint(rightCorner);
    result[StringTable.qlt(-1170421492)] = [leftCorner.ToString()];
    result[StringTable.qlt(-1170421503)] = [rightCorner.ToString()];
    return result;
  }

  /// <summary>
  /// Rotates in the X/Z plane and leaves Y unchanged. For example, with angle π/2 (cos 0, sin 1),
  /// (1, 2, 0) becomes (0, 2, 1); with angle 0 the point comes back unchanged.
  /// </summary>
  private static Vector3 TransformCornerFromTimestamp(
    Vector3 corner,
    double angle)
  {
    double cosine = Math.Cos(angle);
    double sine = Math.Sin(angle);
    return new Vector3(
      corner.X * cosine - corner.Z * sine,
      corner.Y,
      corner.Z * cosine + corner.X * sine);
  }

  /// <summary>
  /// Makes at most two export attempts. The info log is written only after the first attempt fails,
  /// not on success.
  /// </summary>
  public static void ExportViewOrThrow(
    Document doc,
    string directory,
    string outputFileName,
    View view,
    object exportOptions)
  {
    bool successful = TryExportView(
      doc,
      directory,
      outputFileName,
      view,
      exportOptions);
    if (successful)
      return;

    DiagnosticLogger.LogInfo(
      string.Format(
        CultureInfo.InvariantCulture,
        "Export view '{0}' to '{1}'.",
        view != null ? view.Name : null,
        directory),
      null);

    // Only DWF and DWFX options change here. For DWG options the second attempt runs with
    // identical settings.
    NormalizeDwfxOptions(exportOptions);

    successful = TryExportView(
      doc,
      directory,
      outputFileName,
      view,
      exportOptions);

    if (!successful)
    {
      // The report is built before throwing so the log holds the environment state at the moment
      // of failure.
      string debugDetails = BuildDebugDetails(
        doc,
        directory,
        outputFileName,
        view,
        exportOptions);

      DiagnosticLogger.LogWarning(
        "Export target diagnostic details:" + Environment.NewLine + debugDetails,
        null);

      throw new bpa(
        string.Format(
          CultureInfo.InvariantCulture,
          "Failed to export view '{0}' to '{1}{2}",
          view != null ? view.Name : null,
          directory,
          StringTable.qlt(-1170367559)));
    }
  }

  /// <summary>
  /// Each case wraps the single view in the collection type its overload expects: an ElementId list
  /// for DWG and a ViewSet for DWF/DWFX. The DWFX case comes before the DWF case so the more
  /// specific pattern is matched first. Any other options type throws NotImplementedException, and
  /// ExportViewOrThrow does not catch it.
  /// </summary>
  private static bool TryExportView(
    Document document,
    string outputDirectory,
    string outputFileName,
    View exportView,
    object exportOptions)
  {
    switch (exportOptions)
    {
      case DWGExportOptions dwgOptions:
      {
        List<ElementId> viewIds = [];
        viewIds.Add(exportView.Id);
        return document.Export(
          outputDirectory,
          outputFileName,
          viewIds,
          dwgOptions);
      }

      case DWFXExportOptions dwfxOptions:
      {
        ViewSet viewSet = new ViewSet();
        viewSet.Insert(exportView);
        return document.Export(
          outputDirectory,
          outputFileName,
          viewSet,
          dwfxOptions);
      }

      case DWFExportOptions dwfOptions:
      {
        ViewSet viewSet = new ViewSet();
        viewSet.Insert(exportView);
        return document.Export(
          outputDirectory,
          outputFileName,
          viewSet,
          dwfOptions);
      }

      default:
        throw new NotImplementedException(string.Format(
          CultureInfo.InvariantCulture,
          "Failed to export view '{0}' to '{1}{2}",
          exportView != null ? exportView.Name : null,
          outputDirectory,
          StringTable.qlt(-1170421725)));
    }
  }

  private static string BuildDebugDetails(
    Document document,
    string directory,
    string outputFileName,
    View view,
    object exportOptions)
  {
    // The outer catch ensures a failure while building the report yields a placeholder string
    // instead of masking the original export failure.
    try
    {
      string combinedPath = null;
      bool directoryExists = false;
      bool writeProbeSucceeded = false;
      string volumeType = StringTable.qlt(-1170421757);
      string availableSpace = StringTable.qlt(-1170421757);

      // Filesystem probing sits in its own try, so an I/O error still leaves the variables with
      // their defaults and the rest of the report is built.
      try
      {
        combinedPath = Path.Combine(
          directory ?? string.Empty,
          outputFileName ?? string.Empty);
        // Directory.Exists returns false for a null or empty directory, so the write probe and
        // drive query are skipped in that case.
        directoryExists = Directory.Exists(directory);

        if (directoryExists)
        {
          // The probe file is named with a fresh GUID in "N" format (32 hex digits), so it does
          // not collide with existing files.
          string probeFile = Path.Combine(
            directory,
            Guid.NewGuid().ToString("N") + ".dluxtpwrite");
          System.IO.File.WriteAllText(probeFile, string.Empty);
          System.IO.File.Delete(probeFile);

          // Set only after both the write and the delete succeed; any exception leaves it false.
          writeProbeSucceeded = true;
          DriveInfo driveInfo = new DriveInfo(
            Path.GetPathRoot(Path.GetFullPath(directory)));
          volumeType = driveInfo.DriveType.ToString();
          // Integer division truncates to whole mebibytes: 5,000,000,000 free bytes gives 4768,
          // reported as "4768MB".
          long availableMegabytes = driveInfo.AvailableFreeSpace / 1048576L;
          availableSpace = availableMegabytes.ToString(NumberFormatInfo.InvariantInfo) + "MB";
        }
      }
      catch (Exception exception)
      {
        DiagnosticLogger.LogWarning(
          "Failed diagnostic filesystem probe for '" + directory + "': " + exception.Message,
          null);
      }

      // A null file name counts as containing invalid characters.
      bool containsInvalidFileNameChars = outputFileName == null
        || outputFileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0;

      // False if the view, the document or the view's document is null, so the check never
      // dereferences null.
      bool viewBelongsToDocument = view != null
        && document != null
        && view.Document != null
        && view.Document.Equals(document);

      // Null-conditional access keeps each field printable when the document, view or options are
      // null; missing values appear as empty text.
      return string.Concat(new string[]
      {
        "RevitVersion='",
        document?.Application?.VersionNumber,
        "'",
        Environment.NewLine,
        "RevitBuild='",
        document?.Application?.VersionBuild,
        "'",
        Environment.NewLine,
        $"{StringTable.qlt(-1170421611)}{combinedPath}; InvalidFileNameChars={containsInvalidFileNameChars}; PathLength={combinedPath?.Length}; DirectoryExists={directoryExists}{StringTable.qlt(-1170420983)}{writeProbeSucceeded}{StringTable.qlt(-1170420882)}",
        Environment.NewLine,
        "ExportOptionsType='",
        exportOptions?.GetType().Name,
        StringTable.qlt(-1170367559),
        Environment.NewLine,
        "ExportOptions=",
        FormatExportOptionsDebugDetails(exportOptions),
        StringTable.qlt(-1170420882),
        Environment.NewLine,
        $"DocumentTitle='{document?.Title}'; IsWorkshared={document?.IsWorkshared}; IsDetached={document?.IsDetached}; IsReadOnly={document?.IsReadOnly}; IsModifiable={document?.IsModifiable}{StringTable.qlt(-1170420882)}",
        Environment.NewLine,
        $"View='{(view != null ? view.Name : null)}' ({view?.Id}); ViewType={view?.ViewType}; IsTemplate={view?.IsTemplate}; CanBePrinted={view?.CanBePrinted}; Properties belongs to current document={viewBelongsToDocument}{StringTable.qlt(-1170420882)}",
        Environment.NewLine,
        $"VolumeType='{volumeType}'; AvailableSpace='{availableSpace}{StringTable.qlt(-1170421088)}{FormatLocalRevitDllDebugDetails(exportOptions)}{StringTable.qlt(-1170435423)}"
      });
    }
    catch (Exception ex)
    {
      DiagnosticLogger.LogError("Failed to build export diagnostic details.", ex);
      return "<diagnostic_collection_failed>";
    }
  }

  /// <summary>
  /// Matching order matters here as in TryExportView: the DWFX case is tested before DWF.
  /// </summary>
  private static string FormatExportOptionsDebugDetails(object exportOptions)
  {
    switch (exportOptions)
    {
      case DWGExportOptions dwg:
        return $"DWG: MergedViews={dwg.MergedViews}; FileVersion={dwg.FileVersion}; SharedCoords={dwg.SharedCoords}";

      case DWFXExportOptions dwfx:
        return $"DWF: StopOnError={dwfx.StopOnError}; ExportingAreas={dwfx.ExportingAreas}; ExportObjectData={dwfx.ExportObjectData}, " +
               $"ImageFormat={dwfx.ImageFormat}; ImageQuality={dwfx.ImageQuality}; PaperFormat={dwfx.PaperFormat}; PortraitLayout={dwfx.PortraitLayout}" +
               $"|DWFXExportOptions.CropBoxVisible={dwfx.CropBoxVisible}";

      case DWFExportOptions dwf:
        return $"DWF: StopOnError={dwf.StopOnError}; ExportingAreas={dwf.ExportingAreas}; ExportObjectData={dwf.ExportObjectData}, " +
               $"ImageFormat={dwf.ImageFormat}; ImageQuality={dwf.ImageQuality}; PaperFormat={dwf.PaperFormat}; PortraitLayout={dwf.PortraitLayout}" +
               $"|DWFXExportOptions.CropBoxVisible={dwf.CropBoxVisible}";

      default:
        return "<unsupported_options>";
    }
  }

  /// <summary>
  /// Checks for the DLLs only for DWFX options; every other type gets "&lt;not_needed&gt;".
  /// </summary>
  private static string FormatLocalRevitDllDebugDetails(object exportOptions)
  {
    if (exportOptions is not DWFXExportOptions)
      return "<not_needed>";

    try
    {
      string revitDirectory = Environment.SystemDirectory;
      string[] requiredDlls = [
        "Autodesk.Revit.DB.DWFExport.dll",
        "AdWindows.dll",
        "Autodesk.Revit.DB.DWFExportCustomImpl.dll"];
      List<string> missing = [];

      // Every missing file name is collected, so the message lists all absent DLLs rather than
      // stopping at the first one.
      foreach (string dll in requiredDlls)
      {
        if (!System.IO.File.Exists(Path.Combine(revitDirectory, dll)))
          missing.Add(dll);
      }

      return missing.Count == 0
        ? "All DWFX local dependency DLLs exist."
        : "Missing DWFX local dependency DLLs: " + string.Join(", ", missing.ToArray());
    }
    catch (Exception ex)
    {
      return "Local DWFX dependency check failed: " + ex.Message;
    }
  }

  /// <summary>
  /// Both casts are taken up front. If the DWFX cast succeeds, the method sets StopOnError there
  /// and returns without checking the DWF cast; any other type is left unchanged.
  /// </summary>
  private static void NormalizeDwfxOptions(object exportOptions)
  {
    DWFXExportOptions dwfxOptions = exportOptions as DWFXExportOptions;
    DWFExportOptions dwfOptions = exportOptions as DWFExportOptions;

    if (dwfxOptions != null)
    {
      dwfxOptions.StopOnError = true;
      return;
    }

    if (dwfOptions != null)
    {
      dwfOptions.StopOnError = true;
    }
  }
}
