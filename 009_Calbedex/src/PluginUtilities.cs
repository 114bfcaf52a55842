/*
 * Static plugin helpers. CleanUpProcesses kills recorded processes listed in a JSON file in the
 * temp folder and writes back the entries it keeps. Geometry helpers cover box face centers, point
 * parsing, a check of box normals and angle conversion. The nested SizeLimitValidator records
 * oversized dimensions or text length through its Try methods, and ReportOversize later warns
 * about them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Process = System.Diagnostics.Process;

internal sealed class PluginUtilities
{
    public static void CleanUpProcesses()
    {
        // Path.GetTempPath ends with a directory separator, so plain concatenation yields a path
        // inside the temp folder.
        var target = $"{Path.GetTempPath()}{StringTable.Get(1874120923)}";
        if (File.Exists(target) == false)
        {
            return;
        }

        var file = File.ReadAllBytes(target);
        var file_b_string = Encoding.UTF8.GetString(file);
        JObject? jObejct = JObject.Parse(file_b_string);

        JObject? jObejct_be_finish = new();

        foreach (var group_info in jObejct)
        {
            // Each key of the JSON object is a process id, parsed as uint and then converted to
            // int.
            var processid = Convert.ToInt32(uint.Parse(group_info.Key));
            Process? process = default;
            try
            {
                // GetProcessById throws ArgumentException when no process with that id is running.
                // The empty catch swallows it, so entries for processes that have exited are not
                // written back.
                process = Process.GetProcessById(processid);

                // A process whose lowercased name contains either of the two strings is killed and
                // dropped from the file. Any other live process keeps its entry.
                if (process != null && process.ProcessName.ToLower().Contains(
                        StringTable.Get(1874120956)
                    ) || process?.ProcessName.ToLower().Contains(
                        StringTable.Get(1874120942)
                    ) == true
                   )
                {
                    process?.Kill();
                }
                else
                {
                    FileLogger.Debug(StringTable.Get(1874120857), null);
                    //Generate the jobject that still alive to write it back to the file
                    jObejct_be_finish[group_info.Key] = group_info.Value;
                }
            }
            catch (ArgumentException)
            {
            }
        }


        // The whole file is rewritten with only the entries that were kept.
        var bytes = Encoding.UTF8.GetBytes(
            JsonConvert.SerializeObject(jObejct_be_finish)
        );
        File.WriteAllBytes(target, bytes);
    }

    public static List<Vector32> SubdivideBox(Vector32 pt0, Vector32 pt1)
    {
        // pt0 must be the minimum corner, no greater than pt1 on any axis.
        if (pt0.X > pt1.X || pt0.Y > pt1.Y || pt0.Z > pt1.Z)
        {
            throw new ArgumentException(
                StringTable.Get(1874120833)
            );
        }

        // Returns the centers of the box's six faces. Example: (0,0,0) and (2,4,6) give center
        // (1,2,3), half extents 1, 2 and 3, and points (0,2,3), (2,2,3), (1,0,3), (1,4,3),
        // (1,2,0), (1,2,6).
        var center = (pt0 + pt1) * 0.5;
        var x = Math.Abs(pt0.X - pt1.X) / 2;
        var y = Math.Abs(pt0.Y - pt1.Y) / 2;
        var z = Math.Abs(pt0.Z - pt1.Z) / 2;

        var ptX0 = new Vector32(center.X - x, center.Y, center.Z);
        var ptX1 = new Vector32(center.X + x, center.Y, center.Z);
        var ptY0 = new Vector32(center.X, center.Y - y, center.Z);
        var ptY1 = new Vector32(center.X, center.Y + y, center.Z);
        var ptZ0 = new Vector32(center.X, center.Y, center.Z - z);
        var ptZ1 = new Vector32(center.X, center.Y, center.Z + z);
        return [ptX0, ptX1, ptY0, ptY1, ptZ0, ptZ1];
    }

    public static Vector32 ToPoint(List<double>? position)
    {
        // A null list gives the origin. A non-null list needs at least three items.
        var x = position?[0] ?? default(double);
        var y = position?[1] ?? default(double);
        var z = position == null
            ? 0
            : position[2];

        return new Vector32(x, y, z);
    }

    public static bool IsClosedBox(List<Plane2> vs)
    {
        // Only six planes can form a box. Each normal must be nearly parallel or nearly
        // perpendicular to the first normal, within 0.001; plane positions are not compared.
        if (vs.Count != 6)
        {
            return false;
        }

        var first_r = vs[0];

        foreach (var item in vs)
        {
            Vector32 temp = item.GetNormal();

            if (SphericalMath.AreNearlyParallel(temp, first_r.GetNormal(), 0.001) == false &&
                SphericalMath.AreNearlyPerpendicular(temp, first_r.GetNormal(), 0.001) == false)
            {
                return false;
            }
        }

        return true;
    }

    public static double DegreesToRadians(double d)
    {
        // Multiplies by pi/180, so 180 gives pi.
        return 1.0 * Math.PI / 180 * d;
    }

    public static double RadiansToDegrees(double d)
    {
        // The inverse of DegreesToRadians: pi gives 180.
        return 1.0 * 180 / Math.PI * d;
    }

    /// <summary>
    /// Each field stays 0 until a Try method records a value above 1000, so a later ReportOversize
    /// knows what to warn about.
    /// </summary>
    public sealed class SizeLimitValidator
    {
        private const int MaxAllowedSize = 1000;

        private int width, height, textLength;
        // 检查过大的数据并记录

        public void ReportOversize()
        {
            // Returns early when the text is within the limit and at least one dimension is within
            // it. A warning is therefore shown only for long text or when both dimensions are
            // over.
            if (textLength <= MaxAllowedSize)
            {
                if (width <= MaxAllowedSize ||
                    height <= MaxAllowedSize
                   )
                {
                    return;
                }
            }

            var msg = Localizer.Translate(StringTable.Get(1874121198));
            if (width > MaxAllowedSize)
            {
                // The dimension message is added only when both width and height are over the
                // limit.
                if (height > MaxAllowedSize)
                {
                    msg += Localizer.Translate(
                        StringTable.Get(1874121097),
                        new object[] { width, height, MaxAllowedSize }
                    );
                }
            }

            if (textLength > MaxAllowedSize)
            {
                msg += Localizer.Translate(
                    StringTable.Get(1874121059),
                    new object[] { textLength, MaxAllowedSize }
                );
            }

            // The message is logged as a warning, and the value Warn returns is shown in an info
            // dialog.
            FileLogger.ShowInfoDialog(
                FileLogger.Warn(msg, null)
            );
        }

        public bool TrySetPairSize(int width, int height)
        {
            // The pair is stored only when both values exceed 1000. Example: (1500, 800) returns
            // false and leaves the earlier values in place.
            if (width > MaxAllowedSize &&
                height > MaxAllowedSize
               )
            {
                this.width = width;
                this.height = height;

                return true;
            }

            return false;
        }

        public bool TrySetSingleSize(int totallength)
        {
            // Example: 1001 is stored and returns true; 1000 is not stored.
            if (totallength > MaxAllowedSize)
            {
                textLength = totallength;

                return true;
            }

            return false;
        }
    }
}
