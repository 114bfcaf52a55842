/*
 * Static geometry and session helpers. CleanupStaleProcesses reads a JSON map keyed by process id
 * from the temp folder. It kills listed processes whose names contain either of two fragments,
 * drops ids that are no longer running, and rewrites the file with what remains. The other helpers
 * build points from lists, convert angles, derive axis points from box corners and check that six
 * line equations have mutually parallel or perpendicular normals. LimitGuard keeps sizes above
 * 1000 and reports them as a warning.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;

internal sealed class SessionHelpers
{
    public static void CleanupStaleProcesses()
    {
        //GET ALL OIDS AND PIDS (dictionary) ///////
        const string instancesPath = "instances.json";
        // GetTempPath ends with a directory separator, so plain concatenation gives a file inside
        // the temp folder.
        string filepath = Path.GetTempPath() + instancesPath;
        if (!File.Exists(filepath))
            return;
        byte[] jsonBytesFetched = File.ReadAllBytes(filepath);
        JObject oldInstances = JObject.Parse(Encoding.UTF8.GetString(jsonBytesFetched));
        JObject oldInstancesNew = new JObject();

        //MATCH PID  ///////
        foreach (KeyValuePair<string, JToken> pairing in oldInstances)
        {
            // Keys hold process ids as text and are parsed as unsigned before conversion.
            var pid = Convert.ToInt32(uint.Parse(pairing.Key));
            Process process = null;
            try
            {
                // GetProcessById throws ArgumentException when no process has that id, and the
                // catch below then leaves the entry out.
                process = System.Diagnostics.Process.GetProcessById(pid);
                if (process != null && (process.ProcessName.ToLower().Contains("VallaVex".ToLower()) || process.ProcessName.ToLower().Contains("Calbedex bRvt".ToLower())))
                {
                    // A killed process is not copied into the new map either.
                    process.Kill();
                }
                else
                {
                    Logger.LogDebug("Did not match on process name", null);
                    oldInstancesNew[pairing.Key] = pairing.Value;
                }
            }
            catch (ArgumentException)
            {
            }
        }

        // anything not killed (was actually still opened), add to new dict
        byte[] jsonBytesToAppend = Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(oldInstancesNew));
        // Overwrites the whole file, so dropped entries are gone for the next run.
        File.WriteAllBytes(filepath, jsonBytesToAppend);
    }

    /// <summary>
    /// Gets the extreme points of a bounding box along each axis
    /// </summary>
    public static List<Vector32> GetAxisExtremePoints(Vector32 minPoint, Vector32 maxPoint)
    {
        // Any min coordinate above its max coordinate is rejected before the midpoint is taken.
        if (minPoint.X > maxPoint.X || minPoint.Y > maxPoint.Y || minPoint.Z > maxPoint.Z)
            throw new ArgumentException("Not permitted for min point to have higher coord values than max point. Cannot find midpoints of them");

        // bounding box points along each respective axis
        var middle = (minPoint + maxPoint) * 0.5;
        double cx = Math.Abs(minPoint.X - maxPoint.X) / 2;
        double cy = Math.Abs(minPoint.Y - maxPoint.Y) / 2;
        double cz = Math.Abs(minPoint.Z - maxPoint.Z) / 2;

        // Each point keeps one axis coordinate and zeroes the others. For min (0,0,0) and max
        // (4,2,6) the middle is (2,1,3) with cx=2, cy=1 and cz=3, giving xP (0,0,0), xN (4,0,0),
        // yP (0,0,0), yN (0,2,0), zP (0,0,0) and zN (0,0,6).
        var xP = new Vector32(middle.X - cx, 0, 0);
        var xN = new Vector32(middle.X + cx, 0, 0);

        var yP = new Vector32(0, middle.Y - cy, 0);
        var yN = new Vector32(0, middle.Y + cy, 0);

        var zP = new Vector32(0, 0, middle.Z - cz);
        var zN = new Vector32(0, 0, middle.Z + cz);

        return new List<Vector32>(new[]{ xP, xN, yP, yN, zP, zN});
    }

    /// <summary>
    /// Converts a vector of doubles to a point. In case list is not of three elements an exception is thrown
    /// </summary>
    public static Vector32 ToPoint(List<double> list )
    {
        // A null list gives the origin. A list shorter than three makes the indexer throw, and
        // elements after the third are ignored.
        double x = list?[0] ?? 0;
        double y = list?[1] ?? 0;
        double z = list?[2] ?? 0;
        Vector32 xyz = new Vector32(x, y, z);
        return xyz;
    }

    public static bool IsSameBoundingBox(List<LineEquation> extractedPoints)
    {
        // Any count other than six fails at once.
        if (extractedPoints.Count != 6)
            return false;

        LineEquation beforePoint = extractedPoints[0];
        foreach (LineEquation currPoint in extractedPoints)
        {
            Vector32 currPointXyz = currPoint.GetNormal();

            // Every normal, including the first, is compared with the first normal only, with a
            // tolerance of 0.001.
            if (GeometryHelpers.IsParallel(currPointXyz, beforePoint.GetNormal(), 0.001) || GeometryHelpers.IsRightAngle(currPointXyz, beforePoint.GetNormal(), 0.001))
                continue;
            else
                return false;
        }

        return true;
    }

    public static double ToRadians(double angle)
    {
        // For example, 180 degrees times π/180 gives π.
        const double conversion = (double)(Math.PI / 180);
        return conversion * angle; 
    }

    public static double ToDegrees(double angleRad)
    {
        const double conversion = (double)(180 / Math.PI);
        return conversion * angleRad; 
    }

    public sealed class LimitGuard
    {
        private int width;
        private int height;
        private int diameter;

        public void ReportOversize()
        {
            // Fields start at zero and change only through the Try methods. Nothing is reported
            // while the diameter is at most 1000 and at least one side is at most 1000.
            if (diameter <= 1000 && (width <= 1000 || height <= 1000))
            {
                return;
            }

            string errorMsg = Formatter.Format("ExceededMaxResolution");
            // The size part is added only when both sides exceed 1000, so 1200 by 1500 adds
            // "[1200x1500] > 1000x1000".
            if (width > 1000)
            {
                if (height > 1000)
                    errorMsg += Formatter.Format("\n[{0}x{1}] > {2}x{2}", new object[] { width, height, 1000 });
            }
            if (diameter > 1000)
            {
                errorMsg += Formatter.Format("\nDiameter={0} > {1}", new object[] { diameter, 1000 });
            }

            // The text returned by LogWarning is passed on to ShowInfoMessage.
            Logger.ShowInfoMessage(Logger.LogWarning(errorMsg, null));
        }

        public bool TrySetSize(int width, int height)
        {
            // Both sides must exceed 1000; otherwise the stored size stays unchanged and false is
            // returned.
            if (width > 1000 && height > 1000)
            {
                this.width = width;
                this.height = height;
                return true;
            }
            return false;
        }

        public bool TrySetLength(int diameter)
        {
            // Only a diameter above 1000 is stored.
            if (diameter > 1000)
            {
                this.diameter = diameter;
                return true;
            }

            return false;
        }
    }
}
