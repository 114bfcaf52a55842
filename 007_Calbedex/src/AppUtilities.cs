/*
 * Static helpers for reflective copying and dumping of objects, file and disk sizes, regex token
 * extraction, timed calls, creating the app-data and cache folders, version comparison and
 * building names and paths. Most methods catch their own failures and turn them into a fallback
 * value such as 0, -1, default, an error text or a log entry, so callers rarely see exceptions.
 * The folder helpers chain: the cache folder is built on top of the app-data folder, and both are
 * created on demand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

internal static class AppUtilities
{
    /// <summary>
    /// Makes a shallow copy: it creates a new T, passing true so a non-public parameterless
    /// constructor may be used, then copies every instance field declared on T and on each base
    /// type in turn until BaseType is null. Reference fields end up shared with the source. Fields
    /// are taken from typeof(T), not the runtime type, so fields that only a derived type declares
    /// are not copied. Any failure, such as no parameterless constructor, is logged and default is
    /// returned, which is null for classes.
    /// </summary>
    public static T CloneFields<T>(T context)
    {
        try
        {
            var type = typeof(T);
            var clone = (T)Activator.CreateInstance(type, true);
            do
            {
                var reflectedFields = type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                foreach (var property in reflectedFields)
                    property.SetValue(clone, property.GetValue(context));
                type = type.BaseType;
            } while (type != null);

            return clone;
        }
        catch (Exception ex)
        {
            Logger.LogError($"Exception while cloning: {context}", ex);
            return default;
        }
    }

    /// <summary>
    /// Any failure gives 0, including a missing file, so 0 does not tell an empty file from a
    /// missing one.
    /// </summary>
    public static long GetFileSize(string fileName)
    {
        try
        {
            var fileInfo = new FileInfo(fileName);
            var length = fileInfo.Length;
            return length;
        }
        catch
        {
            return 0;
        }
    }

    /// <summary>
    /// Measures the drive that holds the system directory, not the drive of any app folder. Returns
    /// -1 when the drive is not ready or any exception occurs.
    /// </summary>
    public static long GetFreeDiskSpace()
    {
        try
        {
            var driveInfo = new DriveInfo(Path.GetPathRoot(Environment.SystemDirectory));
            if (driveInfo.IsReady)
            {
                var availableFreeSpace = driveInfo.AvailableFreeSpace;
                return availableFreeSpace;
            }
        }
        catch (Exception)
        {
        }

        return -1;
    }

    /// <summary>
    /// The pattern ^\S+ takes the leading run of non-whitespace, so "ABC12 rest" sets id to
    /// "ABC12". Input that is empty or starts with whitespace fails, and id is left unchanged.
    /// </summary>
    public static bool TryExtractMatch(string input, ref string id)
    {
        var match = Regex.Match(input, "^\\S+");
        if (match.Success)
        {
            id = match.Value;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same leading-token match, but it returns the input with the token cut out, so "ABC12 rest"
    /// gives " rest" with the space kept. Without a match the input comes back unchanged.
    /// </summary>
    public static string ExtractMatchAndRemove(string input, ref string id)
    {
        var match = Regex.Match(input, "^\\S+");
        if (match.Success)
        {
            id = match.Value;
            return input.Remove(match.Index, match.Length);
        }

        return input;
    }

    /// <summary>
    /// Finds the first digits_underscore_digits run anywhere in the text. For example, "model
    /// 12_345 v2" sets id to "12_345" and returns "model  v2", with two spaces.
    /// </summary>
    public static string ExtractGroupAndRemove(string input, ref string id)
    {
        var match = Regex.Match(input, "\\d+_\\d+");
        if (match.Success)
        {
            id = match.Value;
            return input.Remove(match.Index, match.Length);
        }

        return input;
    }

    /// <summary>
    /// The action runs outside any try, so its exceptions pass straight to the caller and nothing
    /// is logged. An empty name falls back to the delegate's method name.
    /// </summary>
    public static T MeasureAndLog<T>(Func<T> action, string name)
    {
        var objectName = default(string);
        var stopwatch = Stopwatch.StartNew();
        var obj = action();
        stopwatch.Stop();
        var str = name.Length > 0 ? name : action.Method?.Name;
        objectName = str;
        Logger.LogTrace($"{objectName} was executed in {stopwatch.ElapsedMilliseconds} ms", null);
        return obj;
    }

    public static string GetAppDataFolder()
    {
        // SpecialFolderOption.Create asks for the roaming application-data base folder to exist.
        // If creating the subfolder fails, the failure is only logged and the path is still
        // returned, so it may not exist.
        var str = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "Calbedex Sync");
        if (!Directory.Exists(str))
            try
            {
                Directory.CreateDirectory(str);
            }
            catch (Exception ex)
            {
                Logger.LogError("Failed creating APPDATA Sync directory", ex);
            }

        return str;
    }

    public static string GetCacheFolder()
    {
        // Built on GetAppDataFolder, so that folder is created first. It has the same
        // log-and-return behaviour on failure.
        var str = Path.Combine(GetAppDataFolder(), ResourceStringLoader.LookupString(1372571154));
        if (!Directory.Exists(str))
            try
            {
                Directory.CreateDirectory(str);
            }
            catch (Exception ex)
            {
                Logger.LogError("Failed creating User Sync directory", ex);
            }

        return str;
    }

    /// <summary>
    /// Compares dot-separated parts as integers, and missing or non-numeric parts count as 0. For
    /// example, "1.2" vs "1.10" compares 2 &lt; 10 and returns -1, while "1.0" vs "1" returns 0. A
    /// null version sorts below any non-null one.
    /// </summary>
    public static int CompareVersions(string v1, string v2)
    {
        if (v1 == null && v2 == null) return 0;

        if (v1 == null) return -1;

        if (v2 == null) return 1;

        var a = v1.Split('.');
        var b = v2.Split('.');
        for (var i = 0; i < Math.Max(a.Length, b.Length); i++)
        {
            var l = i < a.Length ? ParseIntOrZero(a[i]) : 0;
            var r = i < b.Length ? ParseIntOrZero(b[i]) : 0;
            if (l < r) return -1;

            if (l > r) return 1;
        }

        return 0;
    }

    internal static int ParseIntOrZero(string x)
    {
        return int.TryParse(x, out var result) ? result : 0;
    }

    /// <summary>
    /// Builds one line per loaded assembly from the first two comma parts of its full name, its
    /// location (empty for dynamic assemblies) and its file version when a location exists.
    /// Identical lines are dropped and the rest are sorted.
    /// </summary>
    public static string GetAssemblyInfo()
    {
        var source = AppDomain.CurrentDomain.GetAssemblies().Select(_ =>
        {
            var strArray = _.FullName.Split(',');
            return strArray[0] + "," + strArray[1] + " (path: \"" + (_.IsDynamic ? string.Empty : _.Location) + "," + (_.IsDynamic || string.IsNullOrEmpty(_.Location) ? string.Empty : ", v: " + FileVersionInfo.GetVersionInfo(_.Location).FileVersion);
        });
        return string.Join("\n", source.Distinct().OrderBy(_ => _).ToList());
    }

    /// <summary>
    /// Writes public instance properties first, then public fields, as Name=value lines. It returns
    /// "NULL" for null and an empty string when the type has neither. An exception thrown while
    /// reading returns a failure text instead of propagating.
    /// </summary>
    public static string ObjectToText(object source)
    {
        if (source == null)
            return "NULL";
        try
        {
            var type = source.GetType();
            var stringBuilder = new StringBuilder();
            var properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            var fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
            if (properties.Length == 0 && fields.Length == 0)
                return string.Empty;
            foreach (var propertyInfo in properties)
            {
                var obj = propertyInfo.GetValue(source, null);
                stringBuilder.AppendLine(string.Format("{0}={1}", propertyInfo.Name, obj));
            }

            foreach (var fieldInfo in fields)
            {
                var obj = fieldInfo.GetValue(source);
                stringBuilder.AppendLine(string.Format("{0}={1}", fieldInfo.Name, obj));
            }

            return stringBuilder.ToString();
        }
        catch (Exception ex)
        {
            return string.Format("Object dump failed for object {0} with exception: {1}", source, ex.Message);
        }
    }

    /// <summary>
    /// Walks a dot path through public properties. For "Project.Files[2].Name" it reads Project,
    /// then Files, takes element 2 when Files is an IList (null if out of range), then reads Name.
    /// A missing property or a null step returns null. If the value is not an IList or the index
    /// does not parse, the index is ignored and the walk continues with the property value itself.
    /// </summary>
    public static object GetValueByPath(object source, string path)
    {
        if (source == null || string.IsNullOrEmpty(path)) return null;

        var names = path.Split('.');
        foreach (var name in names)
        {
            if (source == null) return null;

            if (name.Contains("["))
            {
                var propName = name.Substring(0, name.IndexOf("["));
                var indexString = name.Substring(name.IndexOf("[")).Trim('[', ']');
                var prop = source.GetType().GetProperty(propName);
                if (prop == null) return null;

                source = prop.GetValue(source, null);
                if (!(source is IList list) || !int.TryParse(indexString, out var index))
                    continue;

                source = index >= 0 && index < list.Count ? list[index] : null;
            }
            else
            {
                var prop = source.GetType().GetProperty(name);
                if (prop == null) return null;

                source = prop.GetValue(source, null);
            }
        }

        return source;
    }

    public static string StripKnownExtension(string name)
    {
        var input = name;
        // Strips at most one suffix: the first in list order that the name ends with, checked
        // case-sensitively. For example, "x.ifc_lowpoly" loses only "_lowpoly". The cut starts at
        // the first case-insensitive occurrence, so "a.rvt.RVT" becomes "a".
        foreach (var oldValue in
                 new List<string>
                 {
                     ".rvt",
                     ".RVT",
                     ".ifc",
                     "_lowpoly",
                     "_highpoly",
                     "_LOWPOLY",
                     "_HIGHPOLY",
                     "_Lowpoly",
                     "_Highpoly"
                 })
            if (input.EndsWith(oldValue))
                return input.Remove(input.IndexOf(oldValue, StringComparison.OrdinalIgnoreCase));
        return input;
    }

    /// <summary>
    /// Trims the name, then replaces every platform-invalid file-name character with '_', so "a/b "
    /// becomes "a_b".
    /// </summary>
    public static string SanitizeFileName(string item)
    {
        item = item.Trim();
        var invalidFileNameChars = Path.GetInvalidFileNameChars();
        for (var index = 0; index < invalidFileNameChars.Length; ++index)
        {
            var oldValue = invalidFileNameChars[index];
            item = item.Replace(oldValue.ToString(), "_");
        }

        return item;
    }

    /// <summary>
    /// For example, ("Tower.rvt ", ".json") gives "Tower.json". The postPath is appended as given.
    /// </summary>
    public static string BuildFileName(string name, string postPath)
    {
        var name1 = StripKnownExtension(name.Trim());
        return name1 + postPath;
    }

    /// <summary>
    /// Lifting to T? lets "no match" come back as null instead of a default such as 0.
    /// </summary>
    public static T? FirstOrNullable<T>(this List<T> list, Predicate<T> predicate) where T : struct
    {
        return list.Where(item => predicate(item)).Cast<T?>().FirstOrDefault();
    }

    /// <summary>
    /// The first argument is used as the root. It is trimmed of spaces and trailing slashes, and an
    /// empty root gives "". Child parts are stripped of slashes and spaces, blanks are dropped, and
    /// the rest are joined with '/'. A trailing slash is added unless the last part contains '.'.
    /// For example, ("root/", ["/a/", " b ", "c.txt"]) gives "root/a/b/c.txt", and ("root", ["a"])
    /// gives "root/a/".
    /// </summary>
    public static string JoinWithSlashes(string separator, string[] array)
    {
        if (string.IsNullOrWhiteSpace(separator))
            return string.Empty;

        var upperRoot = separator.Trim().TrimEnd('/').Trim();
        if (string.IsNullOrWhiteSpace(upperRoot))
            return string.Empty;

        if (array == null || array.Length == 0 || array.All(string.IsNullOrWhiteSpace))
            return upperRoot + "/";

        var childPaths = array.Where(x => x != null).Select(x => x.Trim('/').Trim().Trim('/')).Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => x.Trim()).ToArray();
        // Catches children that were not blank but become empty once stripped, such as ["/"].
        if (childPaths.Length == 0)
            return upperRoot + "/";

        var agregate = childPaths.Aggregate((x, y) => x + "/" + y);
        var joined = upperRoot + "/" + agregate;
        if (!childPaths[childPaths.Length - 1].Contains('.'))
            joined += "/";

        return joined;
    }
}
