using System;
using System.CodeDom;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Helper methods for leftover helper processes, box points, angle conversion and clipping-box size
/// limits.
/// </summary>
internal sealed class UtilityHelpers
{
    /// <summary>
    /// The temp-folder JSON maps process ids to values; entries for processes that are gone or were
    /// killed are dropped and the rest are written back.
    /// </summary>
    public static void CleanupTempProcesses()
    {
        var tempPathFile = System.IO.Path.GetTempPath() + "BimUploadCli-pid.json";
        if (!File.Exists(tempPathFile))
            return;
        var pidJson= File.ReadAllBytes(tempPathFile);
        
        var pids = JObject.Parse(System.Text.Encoding.UTF8.GetString(pidJson));
        var processes = new JObject();
        Process process;
        foreach (var c in pids)
        {
            // Keys must parse as unsigned integers; a key outside the Int32 range makes Convert
            // throw, which is not caught here.
            var pid = Convert.ToInt32(UInt32.Parse(c.Key));
            process = null;
            try
            {
                process = Process.GetProcessById(pid);

                // The && binds tighter than ||, so the "cmd" check runs even when process is null.
                if (process != null && process.ProcessName.ToLower().Contains("conhost")
                    || process.ProcessName.ToLower().Contains("cmd"))
                {
                    process.Kill();
                    continue;
                }
                // Only processes that are still running and are neither conhost nor cmd stay in
                // the file.
                Logger.Temporary($"Testing process {pid}", null);
                processes[c.Key] = c.Value;
            }
            catch (ArgumentException)
            {
                // process not running 
            }
        }
        // The file is rewritten even when nothing changed, so an empty object is written once
        // every process is gone.
        byte[] buf = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(processes));
        File.WriteAllBytes(tempPathFile, buf);
    }

    /// <summary>
    /// Returns six points, each holding one axis coordinate with the other two zeroed, in the order
    /// X min, X max, Y min, Y max, Z min, Z max.
    /// </summary>
    public static List<Vector3> CreateAxisPoints(Vector3 pA, Vector3 pB)
    {
        // pA must be the minimum corner on every axis; equal coordinates are allowed.
        if (pA.X > pB.X || pA.Y > pB.Y || pA.Z > pB.Z) throw new ArgumentException("OBS! pA er ikke nederst i venstre hjørne!");

        // Center plus and minus the half extent gives back the original bounds, e.g. X from 2 to 6
        // gives center 4, half 2, points 2 and 6.
        var center = (pA + pB) * 0.5;
        double distanceX = Math.Abs(pA.X - pB.X) / 2;
        double distanceY = Math.Abs(pA.Y - pB.Y) / 2;
        double distanceZ = Math.Abs(pA.Z - pB.Z) / 2;

        var boundingBoxPointXleft = new Vector3(center.X - distanceX, 0, 0);
        var boundingBoxPointXright = new Vector3(center.X + distanceX, 0, 0);
        var boundingBoxPointYleft = new Vector3(0, center.Y - distanceY, 0);
        var boundingBoxPointYright = new Vector3(0, center.Y + distanceY, 0);
        var boundingBoxPointZleft = new Vector3(0, 0, center.Z - distanceZ);
        var boundingBoxPointZright = new Vector3(0, 0, center.Z + distanceZ);

        return new List<Vector3>(new[]
        {
            boundingBoxPointXleft, boundingBoxPointXright,
            boundingBoxPointYleft, boundingBoxPointYright,
            boundingBoxPointZleft, boundingBoxPointZright
        });
    }

    /// <summary>
    /// A null list yields the origin; a list with fewer than three items throws.
    /// </summary>
    public static Vector3 CreatePointFromList(List<double> pointDoubles)
    {
        double x = pointDoubles?[0] ?? 0d;
        double y = pointDoubles?[1] ?? 0d;
        double z = pointDoubles?[2] ?? 0d;
        var center = new Vector3(x, y, z);
        return center;
    }

    /// <summary>
    /// True only for exactly six planes whose normals are each parallel or perpendicular to the
    /// first, within a 0.001 tolerance.
    /// </summary>
    public static bool IsBoxComplete(List<PlaneDefinition> box) 
    {
        if (box.Count != 6)
            return false;

        var firstPoint = box[0];
        foreach (var bb in box)
        {
            Vector3 pt = bb.Normal();
            if (ClippingGeometry.IsParallel(pt, firstPoint.Normal(), 0.001) || ClippingGeometry.IsPerpendicular(pt, firstPoint.Normal(), 0.001))
                continue;
            return false;
        }

        return true;
    }
    public static double DegreesToRadians(double angle)
    {
        const double constant = Math.PI / 180.0;
        return constant * angle;
    }

    public static double RadiansToDegrees(double angle)
    {
        const double constant = 180.0 / Math.PI;
        return constant * angle;
    }

    /// <summary>
    /// Sizes are stored only when they exceed a limit, so unset fields stay 0 and never trigger the
    /// report.
    /// </summary>
    public sealed class SizeLimitValidator
    {
        private const int _boxSizeLimitIfcXY140623 = 1000;
        private const int _boxSizeLimitIfcZ140623 = 1000;
        private int _xValue;
        private int _yValue;
        private int _zValue;

        public void ReportIfOversized()
        {
            // No report unless depth exceeds 1000 or both X and Y exceed 1000.
            if (_zValue <= _boxSizeLimitIfcZ140623 && (_xValue <= _boxSizeLimitIfcXY140623 ||
                _yValue <= _boxSizeLimitIfcXY140623))
                return;

            var errorMessage = Localizer.Translate("mSpace_TooBigBoundingBox");
            // The XY text is added only when both sides are over the limit, matching what
            // TrySetSize stores.
            if (_xValue > _boxSizeLimitIfcXY140623 && _yValue > _boxSizeLimitIfcXY140623)
                errorMessage += Localizer.Translate("mSpace_BoundingBox_limit_error_xyLimit",
                    new object[] { _xValue, _yValue, _boxSizeLimitIfcXY140623 });

            if (_zValue > _boxSizeLimitIfcZ140623) errorMessage += Localizer.Translate("mSpace_BoundingBox_limit_error_zLimit", new object[] { _zValue, _boxSizeLimitIfcZ140623 });

            Logger.ShowMessage(FileLogger.Error(errorMessage, null));
        }

        /// <summary>
        /// Checks values and returns true if it is has a problem
        /// </summary>
        public bool TrySetSize(int xValue, int yValue)
        {
            // One oversized side alone is not a problem; e.g. 1200 by 800 returns false and stores
            // nothing.
            if (xValue > _boxSizeLimitIfcXY140623 && yValue > _boxSizeLimitIfcXY140623)
            {
                _xValue = xValue;
                _yValue = yValue;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks values and returns true if it is has a problem
        /// </summary>
        public bool TrySetDepth(int value)
        {
            if (value > _boxSizeLimitIfcZ140623)
            {
                _zValue = value;
                return true;
            }

            return false;
        }
    }
}
