/*
 * Stateless helpers used across the app: reflection-based field copying, property dumping and
 * dotted path lookup; file, disk and folder queries; regex extraction; stopwatch timing with trace
 * logging; version comparison; and file name and URL building. Patterns, separators and log texts
 * all come from StringTable.kjf lookups. GetDataSubFolder builds on GetAppDataFolder, and
 * CompareVersions relies on ParseIntOrZero. Most failures are swallowed: methods log through
 * FileLogger or return a fallback value instead of throwing.
 */
using System;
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
    /// Creates a new T (a non-public parameterless constructor is allowed) and copies every
    /// instance field, walking from T up through each base type so inherited private fields are
    /// included. Values are assigned as is, so reference-type fields end up shared by original and
    /// copy. Any failure, such as T having no parameterless constructor, is logged and yields
    /// default.
    /// </summary>
    public static T? CloneFieldValues<T>(T entity)
    {
        T? entityCopy;

        try
        {
            var entityType = typeof(T);

            entityCopy = (T?)Activator.CreateInstance(entityType, true);

            while (entityType != null)
            {
                var fields = entityType.GetFields
                (
                    BindingFlags.Instance
                    | BindingFlags.Public
                    | BindingFlags.NonPublic
                    | BindingFlags.DeclaredOnly
                );

                foreach (var field in fields)
                {
                    field.SetValue(entityCopy, field.GetValue(entity));
                }

                entityType = entityType.BaseType;
            }

            return entityCopy;
        }
        catch (Exception ex)
        {
            FileLogger.Error(string.Format(StringTable.kjf(1874079987), entity), ex);
            return default;
        }
    }


    /// <summary>
    /// Returns the length in bytes; a missing file, bad path or access error all give 0, the same
    /// as an empty file.
    /// </summary>
    public static long GetFileSize(string filePath)
    {
        try
        {
            var fileInfo = new FileInfo(filePath);
            return fileInfo.Length;
        }
        catch
        {
            return 0L;
        }
    }

    /// <summary>
    /// Free bytes on the drive holding the system directory; -1 when that drive isn't ready or the
    /// lookup throws.
    /// </summary>
    public static long GetFreeDiskSpace()
    {
        try
        {
            var driveInfo = new DriveInfo(Path.GetPathRoot(Environment.SystemDirectory));
            if (driveInfo.IsReady)
            {
                return driveInfo.AvailableFreeSpace;
            }
        }
        catch (Exception)
        {
        }

        return -1L;
    }

    /// <summary>
    /// Stores the first match of the pattern in size; with no match, size keeps its old value.
    /// </summary>
    public static bool TryExtractMatch(string input, ref string size)
    {
        var match = Regex.Match(input, StringTable.kjf(1874079879));
        if (match.Success)
        {
            size = match.Value;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same pattern as TryExtractMatch, but also returns the input with that first match cut out,
    /// or the input unchanged when nothing matches.
    /// </summary>
    public static string ExtractAndRemoveMatch(string input, ref string size)
    {
        var match = Regex.Match(input, StringTable.kjf(1874079879));
        if (match.Success)
        {
            size = match.Value;
            return input.Remove(match.Index, match.Length);
        }

        return input;
    }

    /// <summary>
    /// Takes capture group 1 into scale, yet removes the whole match from the input.
    /// </summary>
    public static string ExtractFirstGroupAndRemove(string input, ref string scale)
    {
        var match = Regex.Match(input, StringTable.kjf(1874079924));
        if (match.Success)
        {
            scale = match.Groups[1].Value;
            return input.Remove(match.Index, match.Length);
        }

        return input;
    }


    /// <summary>
    /// Logs elapsed milliseconds under methodNameOverride, or under the delegate's method name when
    /// the override is empty. If func throws, the exception propagates and nothing is logged.
    /// </summary>
    public static T TimedInvoke<T>(Func<T> func, string methodNameOverride)
    {
        var stopwatch = Stopwatch.StartNew();

        var result = func();

        stopwatch.Stop();

        var methodName = ((methodNameOverride.Length <= 0) ? func.Method?.Name : methodNameOverride);

        FileLogger.Trace(string.Format(StringTable.kjf(1874079905), methodName, stopwatch.ElapsedMilliseconds), null);

        return result;
    }


    /// <summary>
    /// TimedInvoke for a call that returns nothing.
    /// </summary>
    public static void TimedInvoke(Action action, string methodNameOverride)
    {
        // The name is resolved from the action here, since otherwise the wrapper lambda's name
        // would be logged.
        TimedInvoke(() => { action(); return true; }, methodNameOverride.Length <= 0 ? action.Method?.Name ?? string.Empty : methodNameOverride);
    }

    /// <summary>
    /// Folder under roaming application data, created on demand; if creation fails the error is
    /// logged and the path is still returned, so it may not exist.
    /// </summary>
    public static string GetAppDataFolder()
    {
        Exception? ex = null;
        var calbedexAppDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), StringTable.kjf(1874128295));

        if (!Directory.Exists(calbedexAppDataPath))
        {
            try
            {
                Directory.CreateDirectory(calbedexAppDataPath);
            }
            catch (Exception exception)
            {
                ex = exception;
                FileLogger.Error(StringTable.kjf(1874079868), ex);
            }
        }

        return calbedexAppDataPath;
    }

    /// <summary>
    /// A subfolder of GetAppDataFolder, created on demand and returned even when creation failed.
    /// </summary>
    public static string GetDataSubFolder()
    {
        Exception? ex = null;
        var logPath = Path.Combine(GetAppDataFolder(), StringTable.kjf(1874079750));

        if (!Directory.Exists(logPath))
        {
            try
            {
                Directory.CreateDirectory(logPath);
            }
            catch (Exception exception)
            {
                ex = exception;
                FileLogger.Error(StringTable.kjf(1874079801), ex);
            }
        }

        return logPath;
    }



    /// <summary>
    /// Compares dot-separated versions numerically, part by part, returning -1, 0 or 1. Null sorts
    /// first; missing or non-integer parts count as 0. "1.2" vs "1.2.0" gives 0, and "1.10" vs
    /// "1.9" gives 1 because 10 &gt; 9.
    /// </summary>
    public static int CompareVersions(string v1, string v2)
    {
        if (v1 == null && v2 == null)
        {
            return 0;
        }

        if (v1 == null)
        {
            return -1;
        }

        if (v2 == null)
        {
            return 1;
        }

        var v1Parts = v1.Split('.');
        var v2Parts = v2.Split('.');

        for (var i = 0; i < Math.Max(v1Parts.Length, v2Parts.Length); i++)
        {
            var v1Part = i < v1Parts.Length ? ParseIntOrZero(v1Parts[i]) : 0;
            var v2Part = i < v2Parts.Length ? ParseIntOrZero(v2Parts[i]) : 0;

            if (v1Part < v2Part)
            {
                return -1;
            }

            if (v1Part > v2Part)
            {
                return 1;
            }
        }

        return 0;
    }


    public static string GetLoadedAssemblySummary()
    {
        // Each entry joins the first two comma-separated pieces of the full name, the location
        // unless dynamic, and the file version only when a location exists.
        var assemblies = AppDomain.CurrentDomain.GetAssemblies().Select(a =>
        {
            string[] array = a.FullName.Split(',');

            return array[0] + StringTable.kjf(1874131710) + array[1] + StringTable.kjf(1874079959) + (a.IsDynamic ? string.Empty : a.Location) +
                   StringTable.kjf(1874131710) + (a.IsDynamic || string.IsNullOrEmpty(a.Location) ? string.Empty : StringTable.kjf(1874079944) + FileVersionInfo.GetVersionInfo(a.Location).FileVersion);
        });

        // Deduplicated and sorted, so the output doesn't depend on load order.
        return string.Join(StringTable.kjf(1874186179), assemblies.Distinct().OrderBy(e => e).ToList());
    }


    /// <summary>
    /// One formatted line per public instance property, then per public field. Null input gives a
    /// fixed text, a type with neither gives an empty string, and any throwing getter replaces the
    /// whole result with a message holding the exception text.
    /// </summary>
    public static string? DumpObjectProperties(object? obj)
    {
        if (obj == null)
        {
            return StringTable.kjf(1874186234);
        }

        try
        {
            var objectType = obj.GetType();
            var builder = new StringBuilder();

            var properties = objectType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            var fields = objectType.GetFields(BindingFlags.Public | BindingFlags.Instance);
            if ((properties.Length == 0) && (fields.Length == 0))
            {
                return string.Empty;
            }

            foreach (var prop in properties)
            {
                var value = prop.GetValue(obj, null);

                builder.AppendLine(string.Format(StringTable.kjf(1874098171), prop.Name, value));
            }

            foreach (var field in fields)
            {
                var value = field.GetValue(obj);

                builder.AppendLine(string.Format(StringTable.kjf(1874098171), field.Name, value));
            }

            return builder.ToString();
        }
        catch (Exception ex)
        {
            return string.Format(StringTable.kjf(1874186223), obj, ex.Message);
        }
    }


    /// <summary>
    /// Walks a dot-separated path of public properties, returning null as soon as a step meets null
    /// or an unknown name.
    /// </summary>
    public static object? ResolvePropertyPath(object? target, string memberNameOrIndexer)
    {
        if ((target == null) || string.IsNullOrEmpty(memberNameOrIndexer))
        {
            return null;
        }

        foreach (var part in memberNameOrIndexer.Split('.'))
        {
            if (target == null)
            {
                return null;
            }

            // A part holding the marker splits into a property name before it and an index after
            // it. The index applies only to an IList with a parseable index; out of range gives
            // null, otherwise the property value is kept.
            if (part.Contains(StringTable.kjf(1874186124)))
            {
                var entityName = part.Substring(0, part.IndexOf(StringTable.kjf(1874186124)));
                var str = part.Substring(part.IndexOf(StringTable.kjf(1874186124))).Trim('[', ']');
                var property = target.GetType().GetProperty(entityName);
                if (property == null)
                {
                    return null;
                }

                target = property.GetValue(target);

                if (target is System.Collections.IList list && int.TryParse(str, out var index))
                    target = index >= 0 && index < list.Count ? list[index] : null;
            }
            else
            {
                var property2 = target.GetType().GetProperty(part);
                if (property2 == null)
                {
                    return null;
                }

                target = property2.GetValue(target);
            }
        }

        return target;
    }

    /// <summary>
    /// Suffixes are tested in list order and only the first that ends the name is handled. The cut
    /// falls at the first case-insensitive occurrence, which can precede the end.
    /// </summary>
    public static string StripKnownSuffix(string fileName)
    {
        var knownSuffixes = new List<string>
        {
            StringTable.kjf(1874095767),
            StringTable.kjf(1874098432),
            StringTable.kjf(1874090841),
            StringTable.kjf(1874186116),
            StringTable.kjf(1874186169),
            StringTable.kjf(1874186158),
            StringTable.kjf(1874186147),
            StringTable.kjf(1874186072),
            StringTable.kjf(1874186061)
        };

        foreach (var suffix in knownSuffixes)
        {
            if (fileName.EndsWith(suffix))
            {
                return fileName.Remove(fileName.IndexOf(suffix, StringComparison.OrdinalIgnoreCase));
            }
        }

        return fileName;
    }

    /// <summary>
    /// Trims, strips one known suffix, then appends correctExtension unchanged.
    /// </summary>
    public static string BuildNameWithSuffix(string fileName, string correctExtension)
    {
        var str = fileName;
        var trimmedFileName = StripKnownSuffix(str.Trim());
        var trimmedExtension = correctExtension;
        return trimmedFileName + trimmedExtension;
    }

    public static string SanitizeFileName(string fileName)
    {
        fileName = fileName.Trim();

        foreach (var item in Path.GetInvalidFileNameChars())
        {
            fileName = fileName.Replace(item.ToString(), StringTable.kjf(1874085065));
        }

        return fileName;
    }

    /// <summary>
    /// No match gives null rather than default(T): for ints {0, 5} with e &gt; 10 the result is
    /// null, not 0.
    /// </summary>
    public static T? FirstOrNullable<T>(this List<T> source, Predicate<T> predicate) where T : struct
    {
        return source.Where((T e) => predicate(e)).Cast<T?>().FirstOrDefault();
    }

    /// <summary>
    /// A blank base gives an empty string, and no usable components give base plus separator.
    /// Components lose surrounding slashes and whitespace and blanks are dropped, so {"/a/", null,
    /// " ", "b.txt"} becomes "a" and "b.txt".
    /// </summary>
    public static string JoinUrlPath(string url, string[] urlComponents)
    {
        if (string.IsNullOrWhiteSpace(url)) return string.Empty;

        string cleanBaseUrl = url.Trim().TrimEnd('/').Trim();

        if (string.IsNullOrWhiteSpace(cleanBaseUrl)) return string.Empty;

        if (urlComponents == null || urlComponents.Length == 0 || urlComponents.All(string.IsNullOrWhiteSpace))
        {
            return cleanBaseUrl + StringTable.kjf(1874119644);
        }

        var combinedComponents = urlComponents
            .Where(e => e != null) 
            .Select(uri => uri.Trim('/').Trim().Trim('/'))
            .Where(e => !string.IsNullOrWhiteSpace(e))
            .Select(e => e.Trim())
            .ToArray();

        if (combinedComponents.Length == 0)
        {
            return cleanBaseUrl + StringTable.kjf(1874119644);
        }
        
        var combinedPath = combinedComponents.Aggregate((e, o) => e + StringTable.kjf(1874119644) + o);

        var result = cleanBaseUrl + StringTable.kjf(1874119644) + combinedPath;

        // "b.txt" ends the URL as is, while a dotless last part like "a" gets a trailing
        // separator.
        if (!combinedComponents
            .Last()
            .Contains('.'))
        {
            result += StringTable.kjf(1874119644);
        }

        return result;
    }

    /// <summary>
    /// Empty, non-numeric or overflowing text such as "99999999999" yields 0.
    /// </summary>
    internal static int ParseIntOrZero(string e)
    {
        return int.TryParse(e, out int result) ? result : 0;
    }
}
