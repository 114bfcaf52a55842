using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

internal static class PathHelper
{
    /// <summary>
    /// Retrieves the absolute path for a given relative file path.
    /// </summary>
    /// <param name="relativePath">The relative file path to be resolved.</param>
    /// <returns>The absolute file path as a <see cref="string"/>.</returns>
    public static string ResolveAppPath(string relativePath)
    {
        // CodeBase is a URI, so escaped characters are unescaped before taking the directory.
        var source = new Uri(Assembly.GetExecutingAssembly().CodeBase!);
        var sourcePath = Path.GetDirectoryName(Uri.UnescapeDataString(source.AbsolutePath));

        // A fixed prefix is put before the relative path, and the result is normalised to an
        // absolute path.
        relativePath = StringTable.Get(1874080217) + relativePath;
        var combinedPath = Path.Combine(sourcePath!, relativePath);
        return Path.GetFullPath(combinedPath);
    }

    /// <summary>
    /// Calculates the shared parent path between two given file paths.
    /// </summary>
    /// <param name="firstPath">The first file path.</param>
    /// <param name="secondPath">The second file path.</param>
    /// <returns>The shared parent path between the two paths, with a trailing directory separator.</returns>
    public static string CommonPathPrefix(string firstPath, string secondPath)
    {
        // Compares whole segments, so a partial name match does not count.
        var path1Folder = firstPath.Split(Path.DirectorySeparatorChar);
        var path2Folder = secondPath.Split(Path.DirectorySeparatorChar);

        var minLength = Math.Min(path1Folder.Length, path2Folder.Length);
        var index = 0;

        while (index < minLength && path1Folder[index] == path2Folder[index])
        {
            index++;
        }

        var sharedPath = string.Join(Path.DirectorySeparatorChar.ToString(),
            path1Folder, 0, index);

        // An empty result gets no separator, so paths with no common start return an empty string.
        if (!string.IsNullOrEmpty(sharedPath))
        {
            sharedPath += Path.DirectorySeparatorChar;
        }

        return sharedPath;
    }

    /// <summary>
    /// Walks from the assembly folder up to the root and returns the first file or folder with the
    /// given name.
    /// </summary>
    public static string? FindUpwardPath(string name)
    {
        var assemblyLocation = new Uri(Assembly.GetExecutingAssembly().Location);
        var directoryPath = Path.GetDirectoryName(Uri.UnescapeDataString(assemblyLocation.AbsolutePath));

        while (!string.IsNullOrEmpty(directoryPath))
        {
            var potentialPath = Path.Combine(directoryPath!, name!);

            if (Directory.Exists(potentialPath) || File.Exists(potentialPath))
            {
                return potentialPath;
            }

            directoryPath = Directory.GetParent(directoryPath!)?.FullName;
        }

        // Not found gives an empty string rather than null.
        return string.Empty;
    }

    /// <summary>
    /// Loads an XML file beside the assembly into an instance of <typeparamref name="T"/>.
    /// </summary>
    public static T DeserializeXmlFile<T>(string relativePath)
    {
        T answer;

        var absolutePath = ResolveAppPath(relativePath);
        var xmlSerializer = new XmlSerializer(typeof(T));

        // A missing file throws; the stream is closed even when deserializing fails.
        using (Stream fileStream = new FileStream(absolutePath, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            answer = (T)xmlSerializer.Deserialize(fileStream)!;
        }

        return answer;
    }
}
