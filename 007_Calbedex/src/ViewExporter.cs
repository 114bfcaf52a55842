/*
 * Builds a parameter map from element bounds and exports one Revit view to a DWG, DWFX or DWF file
 * through Document.Export. ExportView makes one attempt, then sets StopOnError for DWF and DWFX
 * options and tries again. If both attempts fail, it logs a diagnostic report assembled by the
 * Produce helpers and throws ExportException. Any other options type makes TryExport throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using Autodesk.Revit.DB;

public static class ViewExporter
{
  /// <summary>
  /// Always stores the element id under a resource key, formatted with the invariant culture.
  /// Sheets stop there, while other views also get two corner strings derived from Min and Max.
  /// </summary>
  public static Dictionary<string, string[]> BuildViewParameters(ElementBounds bounds)
  {
    Dictionary<string, string[]> result = new Dictionary<string, string[]>(); // results go here

    result[ResourceStringLoader.LookupString(1372485984)] = new string[] { bounds.Id.ToString(NumberFormatInfo.InvariantInfo) };

    if (bounds.IsSheet)
    {
      return result;
    }

    // Each corner is first rotated by -Tolerance with RotateAboutY, then transformed by a
    // Y-rotation matrix built from the same angle. Max is negated between these steps, so the
    // second string holds the transformed, negated Max.
    Vector32 am = RotateAboutY(bounds.Min, -bounds.Tolerance);
    Vector32 ap = RotateAboutY(bounds.Max, -bounds.Tolerance);
    ap *= -1.0;
    Matrix4 mtrx = Matrix4.RotationY(-bounds.Tolerance);

    am = mtrx.TransformPoint(am);
    ap = mtrx.TransformPoint(ap);

    result[ResourceStringLoader.LookupString(1372485968)] = new string[] { am.ToString() };
    result[ResourceStringLoader.LookupString(1372485981)] = new string[] { ap.ToString() };

    return result;
  }

  /// <summary>
  /// Rotates in the X-Z plane and leaves Y unchanged: for point (1, 0, 0) at angle π/2, cos is 0
  /// and sin is 1, giving (0, 0, 1).
  /// </summary>
  private static Vector32 RotateAboutY(Vector32 point, double angle)
  {
    double cos = Math.Cos(angle);
    double sin = Math.Sin(angle);
    return new Vector32(point.X * cos - point.Z * sin, point.Y, point.Z * cos + point.X * sin);
  }

  /// <summary>
  /// Makes at most two attempts, and an unsupported options type throws from the first one. The
  /// second attempt changes the caller's options object, which keeps StopOnError set to true
  /// afterwards for DWF and DWFX.
  /// </summary>
  public static void ExportView(Document doc, string filepath, string filename, View view, object options)
  {
    if (TryExport(doc, filepath, filename, view, options))
    {
      return;
    }

    Logger
      .LogInfo($"{nameof(ExportView)}: Trying to ensure 3D view {view?.Name} with path '{filepath}' is exported", null);

    TrySetStopOnErrorAndOtherOptions(options);

    if (TryExport(doc, filepath, filename, view, options))
    {
      return;
    }

    // Diagnostics are gathered only after both attempts have failed, just before the throw.
    string additional = ProduceExtraExportProblemInfo(doc, filepath, filename, view, options);

    Logger.LogWarning("Additional export details:" + System.Environment.NewLine + additional, null);

    throw new ExportException($"{nameof(ViewExporter)}.{nameof(ExportView)} for 3D view {view?.Name} with path '{filepath}'");
  }

  static bool TryExport(Document doc, string filepath, string filename, View view, object o)
  {
    // DWG exports by a list of element ids, while DWFX and DWF export through a single-view
    // ViewSet. The result is the success flag returned by Document.Export.
    DWGExportOptions dwg = o as DWGExportOptions;
    DWFXExportOptions dwfx = o as DWFXExportOptions;
    DWFExportOptions dwf = o as DWFExportOptions;

    if (dwg != null)
    {
      List<ElementId> ids = new List<ElementId>();
      ids.Add(view.Id);
      return doc.Export(filepath, filename, ids, dwg);
    }
    if (dwfx != null)
    {
      ViewSet views = new ViewSet();
      views.Insert(view);
      return doc.Export(filepath, filename, views, dwfx);
    }
    if (dwf != null)
    {
      ViewSet views = new ViewSet();
      views.Insert(view);
      return doc.Export(filepath, filename, views, dwf);
    }

    throw new NotSupportedException($"{nameof(ViewExporter)}.{nameof(ExportView)} for 3D view {view?.Name} with path '{filepath}" + ResourceStringLoader.LookupString(1372485759));
  }

  /// <summary>
  /// Any failure while composing the report is logged and replaced by a fixed message.
  /// </summary>
  static string ProduceExtraExportProblemInfo(Document doc, string filepath, string filename, View view, object o)
  {
    try
    {
      string path = null;
      bool dirExists = false;
      bool fileDeleted = false;
      string computerDriveInfo = "n/a";
      string freeSpace = "n/a";

      try
      {
        // Null parts are treated as empty, so path is still built when one of them is missing.
        path = Path.Combine(filepath ?? string.Empty, filename ?? string.Empty);

        dirExists = Directory.Exists(filepath);
        if (dirExists)
        {
          // Writability probe: an empty file with a random name is written and then deleted, and
          // fileDeleted is true only if both steps succeed.
          var temp = Path.Combine(filepath, Guid.NewGuid().ToString("N") + ".txt");
          string pdf = String.Empty;
          File.WriteAllText(temp, pdf);
          File.Delete(temp);
          fileDeleted = true;

          System.IO.DriveInfo driveInfo = new System.IO.DriveInfo(System.IO.Path.GetPathRoot(System.IO.Path.GetFullPath(filepath)));
          System.IO.DriveType driveType = driveInfo.DriveType;

          computerDriveInfo = driveType.ToString();
          // Bytes become whole mebibytes, with the remainder truncated: 5,368,709,120 / 1,048,576
          // gives 5120, shown as "5120 MB".
          long availableFreeSpace = driveInfo.AvailableFreeSpace / (1024 * 1024);
          freeSpace = availableFreeSpace.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + " MB";
        }
      }
      catch (Exception e)
      {
        // Probe errors are only logged, and the report then shows the defaults, such as n/a and
        // false.
        Logger.LogWarning("Directory path '" + filepath + "' is invalid or inaccessible - " + e.Message, null);
      }

      // Only the file name is checked against invalid file name characters, not the directory, and
      // a null name counts as invalid.
      var hasInvalidCharInPath = filename == null || filename.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0;

      var isSameDoc = view != null && doc != null && view.Document != null && view.Document.Equals(doc);

      return
        $"revit-version-number:{doc?.Application?.VersionNumber} {System.Environment.NewLine} app-build: {doc?.Application?.VersionBuild} {System.Environment.NewLine}" +
        string.Format("Export validity: '{0}' invalid: {1}, Length: {2}, Dir exist: {3}, File deleted: {4}", path, hasInvalidCharInPath, path?.Length, dirExists, fileDeleted) +
        System.Environment.NewLine +
        $"options-type: {o?.GetType().Name}'" +
        System.Environment.NewLine +
        "Option specific: \n" + ProduceExtraExportOptionsDetail(o) + ResourceStringLoader.LookupString(1372486441) + System.Environment.NewLine +
        string.Format("Doc info: {0}, isWorksharing: {1}, isDetached: {2}, isReadonly: {3}, isModifiable: {4} ", doc?.Title, doc?.IsWorkshared, doc?.IsDetached, doc?.IsReadOnly, doc?.IsModifiable) +
        System.Environment.NewLine +
        string.Format("View info: '{0}' {1}, type: {2}, isTemplate: {3}, canBePrinted: {4}, sameDoc {5} ", view?.Name, view?.Id, view?.ViewType, view?.IsTemplate, view?.CanBePrinted, isSameDoc) +
        System.Environment.NewLine +
        $"Path info; type: {computerDriveInfo}, free: {freeSpace}" +
        $"  Merged-views:" + ProduceMergedViewSummarize(o) + ResourceStringLoader.LookupString(1372486158);
    }
    catch (Exception e)
    {
      Logger.LogError(ResourceStringLoader.LookupString(1372487158), e);

      return
        $"could not recover debug information";
    }
  }

  /// <summary>
  /// DWF and DWFX share one format string and report the same fields.
  /// </summary>
  static string ProduceExtraExportOptionsDetail(object o)
  {
    DWGExportOptions dwg = o as DWGExportOptions;
    DWFXExportOptions dwfx = o as DWFXExportOptions;
    DWFExportOptions dwf = o as DWFExportOptions;

    if (dwg != null)
    {
      return
        string.Format("In DWG: merge-view: {0}, file-version {1}, share-coords {2}", dwg.MergedViews, dwg.FileVersion, dwg.SharedCoords);
    }
    if (dwfx != null)
    {
      return
        string.Format(ResourceStringLoader.LookupString(1372487028), dwfx.StopOnError, dwfx.ExportingAreas, dwfx.ExportObjectData) +
        string.Format("{0}, {1}, {2}, {3}, {4}", dwfx.ImageFormat, dwfx.ImageQuality, dwfx.PaperFormat, dwfx.PortraitLayout, dwfx.CropBoxVisible);
    }
    if (dwf != null)
    {
      return
        string.Format(ResourceStringLoader.LookupString(1372487028), dwf.StopOnError, dwf.ExportingAreas, dwf.ExportObjectData) +
        string.Format("{0}, {1}, {2}, {3}, {4}", dwf.ImageFormat, dwf.ImageQuality, dwf.PaperFormat, dwf.PortraitLayout, dwf.CropBoxVisible);
    }

    return "in Unknown";
  }

  static string ProduceMergedViewSummarize(object o)
  {
    // Applies only to DWFX options: it checks three files under the system directory and lists the
    // missing ones, or returns OK.
    if (!(o is DWFXExportOptions))
    {
      return "Not applicable";
    }

    try
    {
      string rootDir = Environment.SystemDirectory;
      string[] requiredFiles = new[]
      {
                  "files\\acmview.db",
                  "files\\acmeview.bin",
                  "files\\acmeviewnames.bin"
              };

      List<string> missingFiles = new List<string>();
      foreach(string check in requiredFiles)
      {
        if(!File.Exists(Path.Combine(rootDir, check)))
        {
          missingFiles.Add(check);
        }
      }

      return ((missingFiles.Count == 0) ? "OK" : ("File errors: " + string.Join("; ", missingFiles.ToArray())));
    }
    catch (Exception e)
    {
      // Any I/O error is returned as text rather than thrown.
      return "Exception: " + e.Message;
    }
  }

  /// <summary>
  /// Only StopOnError is changed, and only for DWFX or DWF. DWG options pass through unchanged, so
  /// the second DWG attempt repeats the first.
  /// </summary>
  static void TrySetStopOnErrorAndOtherOptions(object o)
  {
    DWFXExportOptions optionX = o as DWFXExportOptions;
    DWFExportOptions option = o as DWFExportOptions;

    if (optionX != null)
    {
      optionX.StopOnError = true;
      return;
    }

    if (option != null)
    {
      option.StopOnError = true;
      return;
    }
  }
}
