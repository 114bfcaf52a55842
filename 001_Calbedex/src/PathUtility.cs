using System;
using System.IO;
using System.Xml.Serialization;
internal static class PathUtility
{
    /// <summary>
    /// Returns the absolute path of a given path.
    /// </summary>
    public static string ResolveAppPath(string path)
    {
        // CodeBase is a file URI; its unescaped AbsolutePath gives the folder the assembly was
        // loaded from, so results do not depend on the working directory.
        Uri uriTmp = new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
        string codeBase = Path.GetDirectoryName(Uri.UnescapeDataString(uriTmp.AbsolutePath));
        // The resolved prefix is prepended before combining; if path is absolute, Path.Combine
        // returns it unchanged only when the prefix is empty.
        path = StringResolver.Resolve(539580590) + path;
        // GetFullPath collapses any ".." segments from the prefix or path into a normalized
        // absolute path.
        return Path.GetFullPath(Path.Combine(codeBase, path));
    }

    public static string GetCommonDirectory(string p1, string p2)
    {
        // Split the paths into parts
        string[] parts1 = p1.Split(Path.DirectorySeparatorChar);
        // Comparison is case-sensitive and ordinal, and only the platform separator splits parts,
        // so "C:\A" and "c:\a" share no prefix.
        string[] parts2 = p2.Split(Path.DirectorySeparatorChar);

        // Find the minimum length between the two paths
        int minLength = Math.Min(parts1.Length, parts2.Length);

        int i;

        // Iterate through the parts of the paths
        for (i = 0; i < minLength; i++)
        {
            if (parts1[i] != parts2[i])
            {
                break;
            }
        }

        // Join the common parts with the directory separator and return as a string
        string result = string.Join(Path.DirectorySeparatorChar.ToString(), parts1, 0, i);

        // A trailing separator is added only when at least one part matched; with no common part
        // the result is an empty string.
        if (!string.IsNullOrEmpty(result))
        {
            result += Path.DirectorySeparatorChar;
        }

        return result;
    }

    public static string FindInAncestors(string path)
    {
        // Get the location of the current assembly
        Uri uriTmp = new Uri(System.Reflection.Assembly.GetExecutingAssembly().Location);
        // Get the directory of the current assembly
        string assemblyDirectory = Path.GetDirectoryName(Uri.UnescapeDataString(uriTmp.AbsolutePath));
        // Walks from the assembly folder up to the root, returning the nearest match; Parent is
        // null at the root, which ends the loop.
        while (!string.IsNullOrEmpty(assemblyDirectory))
        {
            // Combine the directory with the target path
            string targetPath = Path.Combine(assemblyDirectory, path);

            // Check if the target path exists
            if (Directory.Exists(targetPath) || File.Exists(targetPath))
            {
                // Return the target path if it exists
                return targetPath;
            }
            // Move up one directory
            var currentDirectory = new DirectoryInfo(assemblyDirectory);
            assemblyDirectory = currentDirectory.Parent?.FullName;
        }
        // If the target path is not found, return an empty string
        return string.Empty;
    }

    /// <summary>
    /// Fetch XML file from the application directory.
    /// </summary>
    public static T ReadXmlFile<T>(string path)
    {
        string modPath = ResolveAppPath(path);
        XmlSerializer x = new XmlSerializer(typeof(T));
        // FileMode.Open throws if the file is missing; the stream is disposed even when
        // deserialization throws.
        using (Stream stream = new FileStream(modPath, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            return (T)x.Deserialize(stream);
        }
    }
}
