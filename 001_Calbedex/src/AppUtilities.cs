/*
 * Static helpers shared across the program: reflection-based field copying, property dumping and
 * dotted-path property lookup, file size and free disk space queries, pattern extraction from
 * names, timed calls with logging, per-user folder creation, dotted version comparison, assembly
 * listing and file-name cleanup. The helpers are independent of each other except that
 * GetCacheFolder builds on GetAppDataFolder, BuildFileName on StripKnownSuffix and CompareVersions
 * on ParseSegment. Several of them catch failures and return a fallback value such as default, 0,
 * -1 or the computed path instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

internal static class AppUtilities
{
    /// <summary>
    ///     Creates a copy of the input object by copying the values of all its instance fields into a new instance.
    /// </summary>
    /// <param name="source"></param>
    /// <returns>A copy of the source object, or the default value if copying fails.</returns>
    public static T CloneFields<T>(T source)
    {
        try
        {
            T result;
            Type typeFromHandle = typeof(T);
            // T needs a parameterless constructor, public or not; without one this throws and the
            // method returns default. GetFields returns only fields that T declares or inherits
            // publicly, so private fields of base classes are not copied, and reference-typed
            // fields end up shared with the source rather than duplicated.
            T val = (T)Activator.CreateInstance(typeFromHandle, nonPublic: true);
            result = val;
            FieldInfo[] fields = typeFromHandle.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            for (int i = 0; i < fields.Length; i++)
            {
                FieldInfo fieldInfo = fields[i];
                fieldInfo.SetValue(result, fieldInfo.GetValue(source));
            }
            return result;
        }
        catch (Exception ex)
        {
            // On any failure the source is formatted into the log message, and the caller gets
            // null for reference types.
            Logger.Error(string.Format(StringResolver.Resolve(539581991), source), ex);
            return default(T);
        }
    }

    /// <summary>
    ///     Returns the file length of the input filepath in bytes
    /// </summary>
    /// <param name="file"></param>
    /// <returns></returns>
    public static long GetFileSize(string file)
    {
        try
        {
            FileInfo fileInfo = new FileInfo(file);
            return fileInfo.Length;
        }
        catch
        {
            // A missing file, an invalid path and an empty file all give 0, so callers cannot tell
            // them apart.
            return 0L;
        }
    }

    /// <summary>
    ///     Returns the available disk space in bytes
    /// </summary>
    /// <returns>Disk space in bytes</returns>
    public static long GetFreeDiskSpace()
    {
        try
        {
            // Measures the drive that holds the system directory, not the drive of any particular
            // file.
            DriveInfo driveInfo = new DriveInfo(Path.GetPathRoot(Environment.SystemDirectory));
            if (driveInfo.IsReady)
            {
                return driveInfo.AvailableFreeSpace;
            }
        }
        catch (Exception)
        {
        }
        // -1 means either that the drive was not ready or that the query threw.
        return -1L;
    }

    /// <summary>
    ///     Searches a given string for the first match of the configured pattern.
    /// </summary>
    /// <param name="projectName">The string to search within.</param>
    /// <param name="number">Receives the matched text if a match is found.</param>
    /// <returns><c>true</c> if a match is found; otherwise <c>false</c>.</returns>
    public static bool TryExtractMatch(string projectName, ref string number)
    {
        // Only the first match is used; when there is no match, number keeps whatever value the
        // caller passed in.
        System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(projectName, StringResolver.Resolve(539582075));
        if (match.Success)
        {
            number = match.Value;
            return true;
        }

        return false;
    }

    /// <summary>
    ///     Searches a given string for the first match of the configured pattern. If a match is found,
    ///     moves the matched text into the ref parameter and removes it from the original string.
    ///     If no match is found, leaves the original string unchanged.
    /// </summary>
    /// <param name="projectName">The string to search and modify.</param>
    /// <param name="number">Receives the matched text if a match is found.</param>
    /// <returns>The resulting string with the match removed if there was one; otherwise the original string.</returns>
    public static string ExtractMatch(string projectName, ref string number)
    {
        System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(projectName, StringResolver.Resolve(539582075));
        if (match.Success)
        {
            number = match.Value;
            // Cuts out only that first match, so a 10-character string with a match of length 3 at
            // index 4 becomes 7 characters long.
            return projectName.Remove(match.Index, match.Length);
        }
        return projectName;
    }

    public static T TimeAndLog<T>(Func<T> action, string label)
    {
        Stopwatch stopwatch = Stopwatch.StartNew();
        // If action throws, the exception propagates and nothing is logged.
        T result = action();
        stopwatch.Stop();
        // An empty label falls back to the name of the method behind the delegate; label itself
        // must not be null.
        string name = label.Length <= 0 ? action.Method?.Name : label;
        Logger.Info(string.Format(StringResolver.Resolve(539582056), name, stopwatch.ElapsedMilliseconds), null);
        return result;
    }

    public static string GetAppDataFolder()
    {
        // The Create option makes sure the base folder exists; the program's own subfolder is
        // created below.
        string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), StringResolver.Resolve(539601248));
        if (!Directory.Exists(folder))
        {
            try
            {
                Directory.CreateDirectory(folder);
            }
            catch (Exception ex)
            {
                // A failed creation is only logged, so the returned path may not exist.
                Logger.Error(StringResolver.Resolve(539582019), ex);
            }
        }
        return folder;
    }

    public static string GetCacheFolder()
    {
        // Calling GetAppDataFolder first means the parent folder has already been created, or its
        // failure logged, before the cache subfolder is attempted.
        string folder = Path.Combine(GetAppDataFolder(), StringResolver.Resolve(539581837));
        if (!Directory.Exists(folder))
        {
            try
            {
                Directory.CreateDirectory(folder);
            }
            catch (Exception ex)
            {
                Logger.Error(StringResolver.Resolve(539581824), ex);
            }
        }
        return folder;
    }

    public static int CompareVersions(string v1, string v2)
    {
        // A null version sorts before any non-null one, and two nulls are equal.
        if (v1 is null && v2 is null)
            return 0;
        if (v1 is null)
            return -1;
        if (v2 is null)
            return 1;

        var p1 = v1.Split('.');
        var p2 = v2.Split('.');

        // The shorter version is padded with zeros: "1.2" vs "1.2.0" gives 0, and "1.10" vs "1.9"
        // gives 1 because segments compare as numbers (10 > 9), not as text.
        for (int i = 0; i < Math.Max(p1.Length, p2.Length); i++)
        {
            int n1 = i < p1.Length ? ParseSegment(p1[i]) : 0;
            int n2 = i < p2.Length ? ParseSegment(p2[i]) : 0;

            if (n1 < n2) return -1;
            if (n1 > n2) return 1;
        }

        return 0;
    }

    public static string GetAssemblyList()
    {
        Assembly[] array = AppDomain.CurrentDomain.GetAssemblies();
        return string.Join(StringResolver.Resolve(539581898), array.Select<Assembly, string>((Assembly a) => {
            // FullName is split on commas, so the first part is the name and the second holds the
            // version portion.
            string[] array2 = a.FullName.Split(new char[] { ',' });
            string text = array2[0] + StringResolver.Resolve(539609530) + array2[1];
            // Dynamic assemblies have no file location, so their path and file version are left
            // empty; the file version is also skipped when the location is empty.
            return text + StringResolver.Resolve(539582155) + (a.IsDynamic ? string.Empty : a.Location) + StringResolver.Resolve(539609530) + (a.IsDynamic || string.IsNullOrEmpty(a.Location) ? string.Empty : StringResolver.Resolve(539582012) + FileVersionInfo.GetVersionInfo(a.Location).FileVersion);
        }).Distinct().OrderBy(delegate (string a) {
            string a2 = a;
            return a2.ToString();
        }).ToList());
    }

    public static string DumpProperties(object obj)
    {
        if (obj == null)
        {
            return StringResolver.Resolve(539581889);
        }
        try
        {
            Type type = obj.GetType();
            StringBuilder stringBuilder = new StringBuilder();
            PropertyInfo[] array = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            FieldInfo[] array2 = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
            // A type with no public instance properties or fields yields an empty string rather
            // than a header.
            if (array.Length == 0 && array2.Length == 0)
            {
                return string.Empty;
            }
            PropertyInfo[] array3 = array;
            // Properties are written before fields, one formatted line per member.
            foreach (PropertyInfo propertyInfo in array3)
            {
                // An indexed property or a throwing getter raises here, which discards all partial
                // output in favour of the error text.
                object value = propertyInfo.GetValue(obj, null);
                stringBuilder.AppendLine(string.Format(StringResolver.Resolve(539558971), propertyInfo.Name, value));
            }
            FieldInfo[] array4 = array2;
            foreach (FieldInfo fieldInfo in array4)
            {
                object value2 = fieldInfo.GetValue(obj);
                stringBuilder.AppendLine(string.Format(StringResolver.Resolve(539558971), fieldInfo.Name, value2));
            }
            return stringBuilder.ToString();
        }
        catch (Exception ex)
        {
            return string.Format(StringResolver.Resolve(539581750), obj, ex.Message);
        }
    }

    public static object GetPropertyPath(object instance, string path)
    {
        if (instance == null || string.IsNullOrEmpty(path))
        {
            return null;
        }
        // Each dotted segment is resolved as a public property on the runtime type of the current
        // value.
        string[] array = path.Split('.');
        foreach (var item in array)
        {
            if (instance == null)
                return null;

            if (item.Contains(StringResolver.Resolve(539581715)))
            {
                // The segment is split at the marker into a property name and an index text, and
                // the index text is stripped of surrounding brackets.
                var propName = item.Substring(0, item.IndexOf(StringResolver.Resolve(539581715)));
                var indexString = item
                    .Substring(item.IndexOf(StringResolver.Resolve(539581715)))
                    .Trim(new[] { '[', ']' });

                var prop = instance.GetType().GetProperty(propName);
                if (prop == null) return null;

                instance = prop.GetValue(instance, null);

                // Indexing applies only when the value is an IList and the index parses as an
                // integer; an out-of-range index gives null, and otherwise the property value is
                // used without indexing.
                if (instance is IList list && int.TryParse(indexString, out int index))
                    instance = (index >= 0 && index < list.Count) ? list[index] : null;
            }
            else
            {
                var prop = instance.GetType().GetProperty(item);
                if (prop == null) return null;

                instance = prop.GetValue(instance, null);
            }
        }
        return instance;
    }

    public static string StripKnownSuffix(string title)
    {
        List<string> knownSuffixes = new List<string>
        {
            StringResolver.Resolve(539621166),
            StringResolver.Resolve(539557930),
            StringResolver.Resolve(539621799),
            StringResolver.Resolve(539581707),
            StringResolver.Resolve(539581696),
            StringResolver.Resolve(539581813),
            StringResolver.Resolve(539581802),
            StringResolver.Resolve(539581791)
        };
        foreach (string revitPostfix in knownSuffixes)
        {
            // Only the first suffix in list order that matches is removed. The test here is
            // case-sensitive, while the removal below is case-insensitive and cuts from the first
            // occurrence, so any earlier copy of the text truncates the title there.
            if (title.EndsWith(revitPostfix))
            {
                return title.Remove(title.IndexOf(revitPostfix, StringComparison.OrdinalIgnoreCase));
            }
        }

        return title;
    }

    public static string SanitizeFileName(string filename)
    {
        // Trimming happens before replacement, so whitespace produced by the replacement text is
        // kept.
        filename = filename.Trim();
        char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
        foreach (char charToBeReplaced in invalidFileNameChars)
        {
            // Every invalid character is replaced by the same resolved text.
            filename = filename.Replace(charToBeReplaced.ToString(), StringResolver.Resolve(539580607));
        }

        return filename;
    }

    // Trims the name, removes a known suffix and appends the given extension.
    public static string BuildFileName(string fileName, string extension)
    {
        return StripKnownSuffix(fileName.Trim())+extension;
    }

    internal static int ParseSegment(string v)
    {
        int num;
        // Non-numeric, empty or overflowing segments count as 0, so "3" gives 3 but "3b" gives 0,
        // which makes "1.b" equal to "1.0".
        return int.TryParse(v, out num) ? num : 0;
    }
}
