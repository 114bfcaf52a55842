using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

/// <summary>
/// Reads a DWFX drawing package for DrawingIo: the package (a zip, or the folder it was unpacked
/// to) is unpacked to a temp folder, its embedded files (fonts, images) become EmbeddedFile entries
/// and the page gets one block record. The same reader stands in 007 as MapPackageLoader and in 002
/// as ProjectLoader, each on its own folder's drawing classes; this one is on 009's. The page's
/// shapes are not read: the parser of the page elements (007's SketchPrimitives.mup and its
/// ShapeNode) is declared nowhere.
/// </summary>
internal sealed class PackageReader
{
    public static string TempRootOverride;

    public static void LoadPackage(string sourcePath, ref DrawingIo.DrawingSheet sheet, Dictionary<string, string[]> settings, ObjectStoreBase objectStore, Func<string, List<ShapeBase>, bool> onLoaded)
    {
        List<ShapeBase> entities = new List<ShapeBase>();
        string unitName = ResourceStringLoader.LookupString(1372481299);
        string workPath = null;
        try
        {
            workPath = ResolvePackagePath(sourcePath);
            entities.AddRange(LoadEntries(workPath, ref unitName));
            if (onLoaded != null && onLoaded(workPath, entities) && workPath != sourcePath)
            {
                DeletePath(sourcePath);
                ZipFile.CreateFromDirectory(workPath, sourcePath, CompressionLevel.Optimal, false);
            }
        }
        finally
        {
            if (workPath != null && workPath != sourcePath)
            {
                DeletePath(workPath);
            }
        }
        sheet.Entities = entities;
        sheet.Records = new List<DrawingIo.BlockRecord> { new DrawingIo.BlockRecord { Index = 0, IsHidden = false, Content = unitName } };
    }

    /// <summary>
    /// The embedded files of the package, each named by its id and carrying its file name as
    /// comment (BundleCache finds the archive entry by it).
    /// </summary>
    public static List<EmbeddedFile> LoadEntries(string sourcePath)
    {
        string unitName = null;
        return LoadEntries(ResolvePackagePath(sourcePath), ref unitName);
    }

    private static List<EmbeddedFile> LoadEntries(string rootPath, ref string unitName)
    {
        List<EmbeddedFile> files = new List<EmbeddedFile>();
        string rootFile = Path.Combine(rootPath, ResourceStringLoader.LookupString(1372477947));
        if (!File.Exists(rootFile))
        {
            unitName = Path.GetFileName(rootPath);
            return files;
        }
        string resourcePath;
        using (XmlTextReader reader = new XmlTextReader(rootFile) { DtdProcessing = DtdProcessing.Ignore })
        {
            reader.ReadToFollowing(ResourceStringLoader.LookupString(1372477830));
            reader.MoveToAttribute(ResourceStringLoader.LookupString(1372563214));
            resourcePath = reader.Value.Replace('/', '\\').TrimStart('\\');
        }
        XDocument document = XDocument.Load(Path.Combine(rootPath, resourcePath));
        XNamespace ns = document.Root.Name.Namespace;
        foreach (XElement resource in document.Descendants(ns + ResourceStringLoader.LookupString(1372477822))
            .FirstOrDefault(library => library.Attribute(ResourceStringLoader.LookupString(1372562692)).Value == ResourceStringLoader.LookupString(1372481360))
            .Descendants(ns + ResourceStringLoader.LookupString(1372477800)).FirstOrDefault()
            .Descendants())
        {
            string schema = resource.Attribute(ResourceStringLoader.LookupString(1372481331)).Value.ToLower();
            string resourceFile = Path.Combine(rootPath, resource.Attribute(ResourceStringLoader.LookupString(1372481318)).Value.Replace('/', '\\').Substring(1));
            if (schema == ResourceStringLoader.LookupString(1372481157) && File.Exists(resourceFile))
            {
                // Model properties: one "key=value" a line; the unit name names the page.
                foreach (string line in File.ReadAllLines(resourceFile).Where(l => l.IndexOf('=') > 0 && l.Substring(0, l.IndexOf('=')) == ResourceStringLoader.LookupString(1372483785)))
                {
                    unitName = line.Substring(line.IndexOf('=') + 1);
                }
            }
            else if (schema == ResourceStringLoader.LookupString(1372481272))
            {
                // Scene settings: their units element may name the page too.
                foreach (XElement element in XDocument.Load(resourceFile).Root.Elements().Where(e => e.Name.LocalName == ResourceStringLoader.LookupString(1372477561) && e.Attribute(ResourceStringLoader.LookupString(1372535611)) != null))
                {
                    unitName = element.Attribute(ResourceStringLoader.LookupString(1372535611)).Value;
                }
            }
            else if (schema == ResourceStringLoader.LookupString(1372481123))
            {
                files.AddRange(LoadPackageFiles(resourceFile, rootPath));
            }
        }
        return files;
    }

    private static List<EmbeddedFile> LoadPackageFiles(string path, string rootPath)
    {
        Dictionary<string, EmbeddedFile> files = new Dictionary<string, EmbeddedFile>();
        XElement root = StripNamespace(XDocument.Load(path).Root);
        string hrefName = ResourceStringLoader.LookupString(1372481318);
        foreach (XElement element in root.Element(ResourceStringLoader.LookupString(1372477708)).Elements(ResourceStringLoader.LookupString(1372477692)))
        {
            if (element.Attribute(hrefName) == null)
            {
                continue;
            }
            string href = element.Attribute(hrefName).Value;
            string fileName = element.Attribute(ResourceStringLoader.LookupString(1372477649))?.Value ?? Path.GetFileName(href);
            string id = element.Attribute(ResourceStringLoader.LookupString(1372477661))?.Value ?? element.Attribute(ResourceStringLoader.LookupString(1372477619))?.Value ?? fileName;
            string extension = Path.GetExtension(href);
            string basePath = href.Substring(1, href.Length - 1 - extension.Length);
            foreach (string suffix in new[] { string.Empty, ResourceStringLoader.LookupString(1372482925), ResourceStringLoader.LookupString(1372482911), ResourceStringLoader.LookupString(1372482891) })
            {
                string relativePath = basePath + suffix + extension;
                if (!Path.GetFullPath(Path.Combine(rootPath, relativePath)).StartsWith(Path.GetFullPath(rootPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase) || !File.Exists(Path.Combine(rootPath, relativePath)))
                {
                    continue;
                }
                byte[] data = File.ReadAllBytes(Path.Combine(rootPath, relativePath));
                if (extension == ResourceStringLoader.LookupString(1372477607))
                {
                    // An obfuscated font: its first 32 bytes are XORed with the bytes of the GUID
                    // that names it, taken from the last.
                    string hex = new Guid(Path.GetFileNameWithoutExtension(href)).ToString(ResourceStringLoader.LookupString(1372485705));
                    for (int i = 0; i < 32; i++)
                    {
                        data[i] ^= Convert.ToByte(hex.Substring((15 - i % 16) * 2, 2), 16);
                    }
                }
                string entryName = Path.GetFileName(relativePath);
                files[entryName] = new EmbeddedFile(id, data) { Comment = entryName };
            }
        }
        return files.Values.ToList();
    }

    private static XElement StripNamespace(XElement element)
    {
        if (element.HasElements)
        {
            return new XElement(element.Name.LocalName, element.Elements().Select(StripNamespace));
        }
        XElement stripped = new XElement(element.Name.LocalName);
        stripped.Value = element.Value;
        stripped.Add(element.Attributes());
        return stripped;
    }

    /// <summary>
    /// A zip file is unpacked to a new folder under the temp root (entries that would land outside
    /// it are refused); a folder is read as it is.
    /// </summary>
    private static string ResolvePackagePath(string path)
    {
        if (Directory.Exists(path))
        {
            return path;
        }
        if (!File.Exists(path))
        {
            throw new FileNotFoundException(null, path);
        }
        string target = Path.Combine(TempRootOverride ?? Path.GetTempPath(), Guid.NewGuid().ToString("N").Substring(0, 6));
        string root = Path.GetFullPath(target) + Path.DirectorySeparatorChar;
        using (ZipArchive archive = ZipFile.OpenRead(path))
        {
            foreach (ZipArchiveEntry entry in archive.Entries)
            {
                string targetPath = Path.GetFullPath(Path.Combine(target, entry.FullName));
                if (!targetPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                {
                    throw new IOException();
                }
                Directory.CreateDirectory(Path.GetDirectoryName(targetPath));
                if (entry.Name != string.Empty)
                {
                    entry.ExtractToFile(targetPath, true);
                }
            }
        }
        return target;
    }

    private static void DeletePath(string path)
    {
        try
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
            else if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
        catch (Exception)
        {
        }
    }
}
