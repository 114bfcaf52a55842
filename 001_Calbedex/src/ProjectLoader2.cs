/*
 * Opens a drawing project given as either a folder or a zip archive and turns it into layout
 * elements and a single layer for a sheet. An archive is first extracted into a fresh temp folder,
 * which is deleted again when loading ends. LoadDrawing reads a map file to find a manifest,
 * dispatches each manifest entry to a reader (layers, properties, settings, resources, embedded
 * files) that fills one shared DrawingInfo, and then ReadPage parses the page into shapes,
 * tessellates them and scales and offsets the result. If the caller's callback asks for it, the
 * extracted folder is zipped back over the original archive.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

internal sealed partial class ProjectLoader2 : DrawingLoader
{
    /// <summary>
    /// Public, settable override for the temp location; when left null the system temp path is
    /// used.
    /// </summary>
    public static string TempRoot;

    /// <summary>
    /// Allows overriding temp folder for various purposes
    /// </summary>
    private static string GetTempRoot()
    {
        // ExtractToTemp may still step one folder up from this value when its last segment parses
        // as a GUID.
        return TempRoot ?? Path.GetTempPath();
    }

    /// <summary>
    /// The sheet is only written after loading and repacking succeed, so on any exception it keeps
    /// its previous entities and layers.
    /// </summary>
    public static void LoadProject(string path, ref Sheet sheet,
        Dictionary<string, string[]> options,
        CacheStore cache, Func<string, List<LayoutElement>, bool> onLoaded)
    {
        List<LayerInfo> layers = new List<LayerInfo>();
        List<LayoutElement> elements = new List<LayoutElement>();
        string folder = null;
        try
        {
            // For an archive this returns a new temp folder, so folder differs from path and marks
            // the folder as owned by this call.
            folder = ResolveProjectFile(path);
            elements = LoadDrawing(folder, out layers, options, cache);

            // The callback receives the working folder and the loaded elements and may change
            // files there; returning true writes the folder back only when it came from an
            // archive.
            if (onLoaded != null && onLoaded(folder, elements) && folder != path)
            {
                // This must run before the finally block, which deletes the extracted folder.
                Repack(folder, path);
            }
        }
        catch (NotSupportedException notSupported)
        {
            throw notSupported;
        }
        catch (Exception)
        {
            throw;
        }
        finally
        {
            // If resolving failed, folder is still null and differs from path; DeletePath then
            // throws inside and swallows the error.
            if (folder != path)
            {
                DeletePath(folder);
            }
        }

        sheet.Entities = elements;
        sheet.Layers = layers;
    }

    /// <summary>
    /// A path to an existing file is treated as a zip archive and extracted; a directory is used in
    /// place; anything else throws FileNotFoundException.
    /// </summary>
    protected static string ResolveProjectFile(string path)
    {
        if (File.Exists(path))
        {
            return ExtractToTemp(path);
        }
        if (Directory.Exists(path))
        {
            return path;
        }
        throw new FileNotFoundException();
    }

    /// <summary>
    /// Every failure is ignored, including a missing path, for which File.GetAttributes throws
    /// before either delete runs.
    /// </summary>
    private static void DeletePath(string path)
    {
        try
        {
            // Directories are removed recursively with all their contents.
            if ((File.GetAttributes(path) & FileAttributes.Directory) == FileAttributes.Directory)
            {
                Directory.Delete(path, true);
            }
            else if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
        catch (Exception)
        {}
    }

    /// <summary>
    /// Maps a manifest entry's type string to a kind by exact comparison after lowercasing; the
    /// Page kind accepts two different names and anything unmatched gives Unknown.
    /// </summary>
    private static EntryKind GetEntryKind(string type)
    {
        // ToLower uses the current culture, so the resolved names must match that casing.
        string lowered = type.ToLower();
        if (lowered == StringResolver.Resolve(539547188))
        {
            return EntryKind.Resources;
        }
        if (lowered == StringResolver.Resolve(539547159))
        {
            return EntryKind.Layers;
        }
        if (lowered == StringResolver.Resolve(539547203) || lowered == StringResolver.Resolve(539547259))
        {
            return EntryKind.Page;
        }
        if (lowered == StringResolver.Resolve(539547052))
        {
            return EntryKind.Settings;
        }
        if (lowered == StringResolver.Resolve(539547009))
        {
            return EntryKind.Properties;
        }
        if (lowered == StringResolver.Resolve(539546917))
        {
            return EntryKind.Styles;
        }
        if (lowered == StringResolver.Resolve(539547231))
        {
            return EntryKind.Fonts;
        }
        if (lowered == StringResolver.Resolve(539547097))
        {
            return EntryKind.Colors;
        }
        if (lowered == StringResolver.Resolve(539547072))
        {
            return EntryKind.Preview;
        }
        if (lowered == StringResolver.Resolve(539547113))
        {
            return EntryKind.Metadata;
        }
        if (lowered == StringResolver.Resolve(539547026))
        {
            return EntryKind.EmbeddedFiles;
        }
        return EntryKind.Unknown;
    }

    /// <summary>
    /// Builds a sheet's elements from an extracted folder; the out list always holds exactly one
    /// layer, named after the folder in the fallback branch or after drawing.Version otherwise.
    /// </summary>
    private static List<LayoutElement> LoadDrawing(string folder, out List<LayerInfo> layers,
        Dictionary<string, string[]> options, CacheStore cache)
    {
        List<LayoutElement> elements = new List<LayoutElement>();
        string mapPath = Path.Combine(folder, StringResolver.Resolve(539546906));
        // Without the map file the loader falls back to a chain of two XML files that each point
        // onward through an attribute, and it reads the page with default drawing data and no
        // properties, resources or embedded files.
        if (!File.Exists(mapPath))
        {
            XmlTextReader reader = new XmlTextReader(Path.Combine(folder, StringResolver.Resolve(539547001)))
                { DtdProcessing = DtdProcessing.Ignore };
            reader.ReadToFollowing(StringResolver.Resolve(539546967));
            reader.MoveToAttribute(StringResolver.Resolve(539619805));
            // Leading and trailing slashes are trimmed so the value combines as a path relative to
            // the folder.
            string documentPath = Path.Combine(folder, reader.Value.Trim('/', '\\'));
            reader.Close();
            reader = new XmlTextReader(documentPath) { DtdProcessing = DtdProcessing.Ignore };
            reader.ReadToFollowing(StringResolver.Resolve(539546815));
            reader.MoveToAttribute(StringResolver.Resolve(539619805));
            string pageFile = Path.Combine(folder, reader.Value.Trim('/', '\\'));
            reader.Close();
            elements = ReadPage(pageFile, new DrawingInfo(), null, null, null, cache, options, folder);
            layers = new List<LayerInfo>(1)
            {
                new LayerInfo
                {
                    Index = 0,
                    IsOff = false,
                    LayerName = Path.GetFileName(folder)
                }
            };
            return elements;
        }

        // The map file's first matching element gives the manifest path inside the folder.
        XmlTextReader mapReader = new XmlTextReader(mapPath) { DtdProcessing = DtdProcessing.Ignore };
        mapReader.ReadToFollowing(StringResolver.Resolve(539546797));
        mapReader.MoveToAttribute(StringResolver.Resolve(539619805));
        // Forward slashes become backslashes and one leading backslash is dropped; an empty value
        // makes the index check throw.
        string contentPath = mapReader.Value.Replace('/', '\\');
        if (contentPath[0] == '\\')
        {
            contentPath = contentPath.Substring(1);
        }
        mapReader.Close();
        string manifestPath = Path.Combine(folder, contentPath);
        // The whole manifest is loaded as a tree because entries are selected by attribute values
        // below.
        XDocument manifest = XDocument.Load(manifestPath);

        string pagePath = null;
        IniFile properties = null;
        DrawingInfo drawing = new DrawingInfo();
        ResourceTable resources = null;
        Dictionary<string, EmbeddedFile> embeddedFiles = new Dictionary<string, EmbeddedFile>();
        XNamespace ns = manifest.Root.Name.Namespace;
        // Selects the first element whose attribute equals the expected value, then its first
        // child container of the second name, and visits all its descendants; a missing element
        // makes FirstOrDefault return null and the chain throws.
        foreach (XElement entry in manifest.Descendants(ns + StringResolver.Resolve(539546773))
            .FirstOrDefault(element => element.Attribute(StringResolver.Resolve(539620341)).Value == StringResolver.Resolve(539547381))
            .Descendants(ns + StringResolver.Resolve(539546759))
            .FirstOrDefault()
            .Descendants())
        {
            EntryKind kind = GetEntryKind(entry.Attribute(StringResolver.Resolve(539547352)).Value);
            // Entry paths are assumed to start with a separator, which Substring(1) removes before
            // combining with the folder.
            string entryPath = Path.Combine(folder, entry.Attribute(StringResolver.Resolve(539547341)).Value.Replace('/', '\\').Substring(1));
            // Kinds not listed here, such as Styles, Fonts, Colors, Preview, Metadata and Unknown,
            // are read by GetEntryKind but skipped. The reads fill the shared drawing in manifest
            // order; for Page only the last path is kept.
            switch (kind)
            {
                case EntryKind.Layers:
                    ReadLayers(entryPath, drawing);
                    break;
                case EntryKind.Properties:
                    properties = ReadIniFile(entryPath);
                    break;
                case EntryKind.Page:
                    pagePath = entryPath;
                    break;
                case EntryKind.Resources:
                    resources = ReadResourceTable(entryPath);
                    break;
                case EntryKind.Settings:
                    ReadSettings(entryPath, drawing);
                    break;
                case EntryKind.EmbeddedFiles:
                    // Dictionary.Add throws when two embedded-file lists yield the same file name.
                    foreach (KeyValuePair<string, EmbeddedFile> pair in ReadEmbeddedFiles(entryPath, folder, drawing))
                    {
                        embeddedFiles.Add(pair.Key, pair.Value);
                    }
                    break;
            }
        }

        // Embedded files are placed before the page elements in the result.
        foreach (EmbeddedFile file in embeddedFiles.Values)
        {
            // The constructor receives the tag, and Tag is then replaced by the file name, so the
            // element's Tag holds the file name.
            global::EmbeddedFile element = new global::EmbeddedFile(file.Tag, file.Data);
            element.Tag = file.FileName;
            elements.Add(element);
        }
        // The page is read last, so the layer, settings, resource and embedded-file data gathered
        // above is all available to it.
        if (pagePath != null)
        {
            elements.AddRange(ReadPage(pagePath, drawing, properties, resources, embeddedFiles, cache, options, folder));
        }
        layers = new List<LayerInfo>(1) { new LayerInfo { Index = 0, IsOff = false, LayerName = drawing.Version } };
        return elements;
    }

    /// <summary>
    /// Extracts the project if needed and returns only its embedded files. It requires the map
    /// file, because there is no fallback as in LoadDrawing. Duplicate file names across lists are
    /// all kept here.
    /// </summary>
    public static List<global::EmbeddedFile> LoadEmbeddedFiles(string path)
    {
        string folder = ResolveProjectFile(path);
        string contentPath;
        using (XmlTextReader reader = new XmlTextReader(Path.Combine(folder, StringResolver.Resolve(539546906)))
            { DtdProcessing = DtdProcessing.Ignore })
        {
            reader.ReadToFollowing(StringResolver.Resolve(539546797));
            reader.MoveToAttribute(StringResolver.Resolve(539619805));
            contentPath = reader.Value.Replace('/', '\\');
            if (contentPath[0] == '\\')
            {
                contentPath = contentPath.Substring(1);
            }
        }

        XDocument manifest = XDocument.Load(Path.Combine(folder, contentPath));
        DrawingInfo drawing = new DrawingInfo();
        XNamespace ns = manifest.Root.Name.Namespace;
        // Same manifest walk as LoadDrawing, filtered to embedded-file entries; each list is read
        // with a throwaway DrawingInfo, so the unit name it finds is discarded.
        return manifest.Descendants(ns + StringResolver.Resolve(539546773))
            .FirstOrDefault(element => element.Attribute(StringResolver.Resolve(539620341)).Value == StringResolver.Resolve(539547381))
            .Descendants(ns + StringResolver.Resolve(539546759))
            .FirstOrDefault()
            .Descendants()
            .Where(element => GetEntryKind(element.Attribute(StringResolver.Resolve(539547352)).Value) == EntryKind.EmbeddedFiles)
            .Select(element => Path.Combine(folder,
                element.Attribute(StringResolver.Resolve(539547341)).Value.Replace('/', '\\').Substring(1)))
            .SelectMany(listPath => ReadEmbeddedFiles(listPath, folder, drawing).Values)
            .Select(file =>
            {
                global::EmbeddedFile element = new global::EmbeddedFile(file.Tag, file.Data);
                element.Tag = file.FileName;
                return element;
            }).ToList();
    }

    /// <summary>
    /// Builds a table of resources keyed by an id attribute; a later element with the same id
    /// replaces an earlier one.
    /// </summary>
    private static ResourceTable ReadResourceTable(string path)
    {
        ResourceTable table = new ResourceTable();
        foreach (XElement element in StripNamespaces(XDocument.Load(path).Root)
            .Elements(StringResolver.Resolve(539546877)))
        {
            ResourceTable.ResourceEntry entry = new ResourceTable.ResourceEntry();
            // The id attribute is matched by local name, because StripNamespaces keeps attribute
            // names with their namespaces.
            table.Resources[element.Attributes()
                .FirstOrDefault(attribute => attribute.Name.LocalName == StringResolver.Resolve(539586528)).Value] = entry;
            // Resource file paths are relative to the directory of the table file, not to the
            // project folder.
            entry.FullPath = Path.Combine(Path.GetDirectoryName(path),
                element.Attribute(StringResolver.Resolve(539546860)).Value);
            entry.Name = element.Attribute(StringResolver.Resolve(539546842)).Value;
        }

        return table;
    }

    /// <summary>
    /// Reads key=value lines into the drawing; a missing file leaves it unchanged.
    /// </summary>
    private static void ReadSettings(string path, DrawingInfo drawing)
    {
        if (File.Exists(path))
        {
            foreach (string line in File.ReadAllLines(path))
            {
                // The line splits at the first '=' only, so values may contain '='; lines without
                // one or starting with one are skipped.
                int separator = line.IndexOf('=');
                if (separator > 0)
                {
                    string key = line.Substring(0, separator);
                    string value = line.Substring(separator + 1);
                    if (key == StringResolver.Resolve(539548034))
                    {
                        drawing.Version = value;
                    }
                    else if (key == StringResolver.Resolve(539546826))
                    {
                        // Parsed with the invariant culture, so "0.5" works in every locale; a
                        // malformed value throws FormatException.
                        drawing.Scale = double.Parse(value, CultureInfo.InvariantCulture);
                    }
                    else if (key == StringResolver.Resolve(539548047))
                    {
                        drawing.Origin = Vector3.Parse(value);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pre-declares each prefix so XML that uses those prefixes without declaring them still
    /// parses.
    /// </summary>
    private static XDocument LoadWithNamespaces(string path, string[] prefixes)
    {
        XmlNamespaceManager namespaces = new XmlNamespaceManager(new NameTable());
        foreach (string prefix in prefixes)
        {
            // Each prefix maps to the shared base string followed by the prefix itself, so the
            // prefix "x" maps to that base plus "x".
            namespaces.AddNamespace(prefix, StringResolver.Resolve(539546686) + prefix);
        }

        using (Stream stream = File.OpenRead(path))
        {
            XmlParserContext context = new XmlParserContext(null, namespaces, null, XmlSpace.Default);
            using (XmlReader reader = XmlReader.Create(stream, null, context))
            {
                return XDocument.Load(reader);
            }
        }
    }

    /// <summary>
    /// Reads one embedded-file list and returns the files found on disk keyed by file name; it also
    /// sets the drawing's unit name when the list has one.
    /// </summary>
    private static Dictionary<string, EmbeddedFile> ReadEmbeddedFiles(string listPath, string folder, DrawingInfo drawing)
    {
        Dictionary<string, EmbeddedFile> files = new Dictionary<string, EmbeddedFile>();
        XDocument document = LoadWithNamespaces(listPath, new string[] { StringResolver.Resolve(539546672) });
        foreach (XElement item in
            StripNamespaces(document.Root).Element(StringResolver.Resolve(539546659)).Elements(StringResolver.Resolve(539546643)))
        {
            // The id comes from an explicit attribute or else from the file name of the path;
            // items with neither are skipped.
            string id = string.Empty;
            if (item.Attribute(StringResolver.Resolve(539546624)) != null)
            {
                id = item.Attribute(StringResolver.Resolve(539546624)).Value;
            }
            else if (item.Attribute(StringResolver.Resolve(539547341)) == null)
            {
                continue;
            }
            else
            {
                id = Path.GetFileName(item.Attribute(StringResolver.Resolve(539547341)).Value);
            }

            // The tag prefers the first attribute, then the second, and falls back to the id.
            string tag = id;
            if (item.Attribute(StringResolver.Resolve(539546740)) != null)
            {
                tag = item.Attribute(StringResolver.Resolve(539546740)).Value;
            }
            else if (item.Attribute(StringResolver.Resolve(539546722)) != null)
            {
                tag = item.Attribute(StringResolver.Resolve(539546722)).Value;
            }

            string source = item.Attribute(StringResolver.Resolve(539547341)).Value;
            // The first character of the source is dropped, then the extension is split off, so
            // "/a/b.png" gives basePath "a/b" and extension ".png".
            string basePath = source.Substring(1);
            string extension = Path.GetExtension(source.Substring(1));
            basePath = basePath.Substring(0, basePath.Length - extension.Length);
            List<string> suffixes = new List<string>();
            // Besides the exact file, three suffixed variants are tried, so one item can add up to
            // four files.
            suffixes.Add(string.Empty);
            suffixes.Add(StringResolver.Resolve(539548763));
            suffixes.Add(StringResolver.Resolve(539548749));
            suffixes.Add(StringResolver.Resolve(539548737));
            foreach (string suffix in suffixes)
            {
                string relativePath = basePath + suffix + extension;
                string fileName = Path.GetFileName(relativePath);
                string fullPath = Path.Combine(Path.GetDirectoryName(source), fileName);
                // Each candidate must resolve inside the project folder and exist; missing
                // variants are skipped without error.
                if (IsInsideFolder(Path.Combine(folder, relativePath), folder) && File.Exists(Path.Combine(folder, relativePath)))
                {
                    byte[] data = File.ReadAllBytes(Path.Combine(folder, relativePath));
                    // The extension comparison is case-sensitive.
                    if (Path.GetExtension(item.Attribute(StringResolver.Resolve(539547341)).Value)
                        == StringResolver.Resolve(539546702))
                    {
                        string guidText = string.Empty;
                        if (item.Attribute(StringResolver.Resolve(539547341)) != null)
                        {
                            guidText = Path.GetFileNameWithoutExtension(item.Attribute(StringResolver.Resolve(539547341)).Value);
                        }

                        // The file name without extension must parse as a GUID or this throws
                        // FormatException; the first 32 characters of its formatted text are read
                        // as 16 hex byte pairs.
                        string keyText = new Guid(guidText).ToString(StringResolver.Resolve(539546689));
                        byte[] key = new byte[16];
                        for (int i = 0; i < key.Length; i++)
                        {
                            key[i] = Convert.ToByte(keyText.Substring(i * 2, 2), 16);
                        }

                        // Only the first 32 bytes are XORed, with the key used in reverse: byte 0
                        // with key[15], byte 15 with key[0], byte 16 with key[15] again. Data
                        // shorter than 32 bytes throws IndexOutOfRangeException.
                        for (int i = 0; i < 32; i++)
                        {
                            data[i] ^= key[key.Length - i % key.Length - 1];
                        }

                        // The changed bytes are written next to the source under a new name built
                        // from the folder, the source directory, its base name and fixed pieces,
                        // but only when that path stays inside the folder.
                        Uri target = new Uri(folder
                            + Path.GetDirectoryName(item.Attribute(StringResolver.Resolve(539547341)).Value)
                            + StringResolver.Resolve(539594735)
                            + Path.GetFileNameWithoutExtension(item.Attribute(StringResolver.Resolve(539547341)).Value)
                            + StringResolver.Resolve(539548874));
                        if (IsInsideFolder(target.LocalPath, folder))
                        {
                            using (BinaryWriter writer = new BinaryWriter(File.OpenWrite(target.LocalPath)))
                            {
                                writer.Write(data);
                            }
                        }
                    }

                    // The stored Data is the array changed above, and a later variant with the
                    // same file name replaces an earlier entry.
                    EmbeddedFile file = new EmbeddedFile();
                    file.FileName = fileName;
                    file.Tag = tag;
                    file.Data = data;
                    file.FullPath = fullPath;
                    files[fileName] = file;
                }
            }
        }

        // The unit name is read after all items, and when several lists are read, the last one
        // that has it wins.
        XElement settings = StripNamespaces(document.Root).Element(StringResolver.Resolve(539552697));
        if (settings != null && settings.Attribute(StringResolver.Resolve(539552685)) != null)
        {
            drawing.UnitName = settings.Attribute(StringResolver.Resolve(539552685)).Value;
        }

        return files;
    }

    /// <summary>
    /// Both paths are made absolute and compared case-insensitively. The trailing separator keeps
    /// "C:\proj2\f" from counting as inside "C:\proj", and the folder itself, without a trailing
    /// separator, is not counted as inside.
    /// </summary>
    private static bool IsInsideFolder(string path, string folder)
    {
        string root = Path.GetFullPath(folder);
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
        {
            root += Path.DirectorySeparatorChar;
        }

        return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Walks the root's children in document order and fills drawing.Entries, whose values are a
    /// mix of LayerOptions, EmptyEntry, BlockDefinition and plain strings.
    /// </summary>
    private static void ReadLayers(string path, DrawingInfo drawing)
    {
        Dictionary<string, object> blocksById = new Dictionary<string, object>();
        XDocument document = XDocument.Load(path);
        drawing.FileName = document.Root.Attribute(StringResolver.Resolve(539552673)).Value;
        // These values carry over from one element to the next, so a block element is filed under
        // the layer name set by an earlier element, and missing display attributes keep the
        // previous flags.
        string blockName = string.Empty;
        string layerName = string.Empty;
        bool showLabel = false;
        bool showBorder = false;
        bool showFrame = false;
        // The root must carry the file-name attribute; without it this throws
        // NullReferenceException.
        foreach (XElement element in document.Root.Elements())
        {
            string elementName = element.Name.LocalName;
            if (elementName == StringResolver.Resolve(539552656))
            {
                if (element.Attribute(StringResolver.Resolve(539593029)) != null)
                {
                    drawing.Version = element.Attribute(StringResolver.Resolve(539593029)).Value;
                }
            }
            else if (elementName == StringResolver.Resolve(539552767))
            {
                XElement titleElement = element.Element(StringResolver.Resolve(539619560));
                if (titleElement != null && titleElement.Attribute(StringResolver.Resolve(539552569)) != null)
                {
                    drawing.Title = titleElement.Attribute(StringResolver.Resolve(539552569)).Value;
                }

                layerName = element.Attribute(StringResolver.Resolve(539552557)).Value;
                string value = null;
                // When several children match, the last one's attribute wins.
                foreach (XElement child in element.Elements(StringResolver.Resolve(539552543)))
                {
                    value = child.Attribute(StringResolver.Resolve(539592713)).Value;
                }

                XElement display = element.Element(StringResolver.Resolve(539552525));
                if (display != null)
                {
                    XAttribute attribute = display.Attribute(StringResolver.Resolve(539552514));
                    // Each flag is true only when its attribute equals the resolved value; an
                    // absent attribute keeps the flag from the previous element.
                    showLabel = attribute == null ? showLabel : attribute.Value == StringResolver.Resolve(539619973);
                    attribute = display.Attribute(StringResolver.Resolve(539552631));
                    showBorder = attribute == null ? showBorder : attribute.Value == StringResolver.Resolve(539619973);
                    attribute = display.Attribute(StringResolver.Resolve(539552618));
                    showFrame = attribute == null ? showFrame : attribute.Value == StringResolver.Resolve(539619973);
                }

                // Layers with no value and all flags off get no entry. The non-short-circuit '|'
                // gives the same result as '||'.
                if (!(value != null | showFrame | showLabel | showBorder))
                {
                    continue;
                }

                DrawingInfo.LayerOptions options = new DrawingInfo.LayerOptions();
                options.Value = value;
                options.ShowLabel = showLabel;
                options.ShowBorder = showBorder;
                options.ShowFrame = showFrame;
                drawing.Entries[layerName] = options;
            }
            else if (elementName == StringResolver.Resolve(539542440))
            {
                // Text is attached only to a layer that already has LayerOptions; an element
                // without text, or one naming an unknown layer or another entry type, is ignored.
                if (element.Attribute(StringResolver.Resolve(539552602)) == null)
                {
                    continue;
                }

                layerName = element.Attribute(StringResolver.Resolve(539552557)).Value;
                object existing;
                if (!drawing.Entries.TryGetValue(layerName, out existing) || !(existing is DrawingInfo.LayerOptions))
                {
                    continue;
                }

                ((DrawingInfo.LayerOptions)existing).Text = element.Attribute(StringResolver.Resolve(539552602)).Value;
            }
            else if (elementName == StringResolver.Resolve(539552747))
            {
                layerName = element.Attribute(StringResolver.Resolve(539552557)).Value;
                drawing.Entries[layerName] = new DrawingInfo.EmptyEntry();
            }
            else if (elementName == StringResolver.Resolve(539552733))
            {
                layerName = element.Attribute(StringResolver.Resolve(539552557)).Value;
                // An existing entry is kept; otherwise the layer points to a block named after the
                // most recently named block.
                if (drawing.Entries.ContainsKey(layerName))
                {
                    continue;
                }

                DrawingInfo.BlockDefinition block = new DrawingInfo.BlockDefinition();
                block.Name = blockName;
                drawing.Entries[layerName] = block;
            }
            else if (elementName == StringResolver.Resolve(539552715))
            {
                // A named block becomes a new definition and is registered by id for later reuse.
                // An id alone reuses that definition and throws KeyNotFoundException if it was not
                // defined earlier. With neither, only the current block name string is stored.
                if (element.Attribute(StringResolver.Resolve(539593029)) != null)
                {
                    blockName = element.Attribute(StringResolver.Resolve(539593029)).Value;
                    DrawingInfo.BlockDefinition block = new DrawingInfo.BlockDefinition();
                    block.Name = blockName;
                    drawing.Entries[layerName] = block;
                    if (element.Attribute(StringResolver.Resolve(539592890)) != null)
                    {
                        blocksById[element.Attribute(StringResolver.Resolve(539592890)).Value] = block;
                    }
                }
                else if (element.Attribute(StringResolver.Resolve(539592890)) != null)
                {
                    drawing.Entries[layerName] = blocksById[element.Attribute(StringResolver.Resolve(539592890)).Value];
                }
                else
                {
                    drawing.Entries[layerName] = blockName;
                }
            }
        }
    }

    /// <summary>
    /// Streams the XML into sections of key/value pairs; keys seen before any section element go
    /// into a section named with an empty string.
    /// </summary>
    private static IniFile ReadIniFile(string path)
    {
        XmlTextReader reader = new XmlTextReader(path) { DtdProcessing = DtdProcessing.Ignore };
        IniFile ini = new IniFile();
        Dictionary<string, string> section = null;
        string sectionName = string.Empty;
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.Name;
                // A new section first saves the previous one; a repeated section name replaces the
                // earlier dictionary.
                if (name == StringResolver.Resolve(539552585))
                {
                    if (section != null)
                    {
                        ini.Sections[sectionName] = section;
                    }

                    section = new Dictionary<string, string>();
                    // If the attribute is missing, the reader stays on the element, whose Value is
                    // empty, so the name or value becomes "".
                    reader.MoveToAttribute(StringResolver.Resolve(539552442));
                    sectionName = reader.Value;
                }
                else if (name == StringResolver.Resolve(539592728))
                {
                    if (section == null)
                    {
                        section = new Dictionary<string, string>();
                    }

                    reader.MoveToAttribute(StringResolver.Resolve(539591293));
                    string key = reader.Value;
                    reader.MoveToAttribute(StringResolver.Resolve(539594455));
                    string value = reader.Value;
                    section[key] = value;
                }
            }
        }

        // The last open section is stored here because no later section element saves it.
        if (section != null)
        {
            ini.Sections[sectionName] = section;
        }

        reader.Close();
        return ini;
    }

    /// <summary>
    /// Returns a namespace-free copy using local names. Only leaf elements keep their attributes
    /// and text; elements with children lose both, so attribute reads after stripping work on leaf
    /// elements only.
    /// </summary>
    private static XElement StripNamespaces(XElement element)
    {
        if (!element.HasElements)
        {
            XElement copy = new XElement(element.Name.LocalName)
                {
                    Value = element.Value
                };
            copy.Add(element.Attributes());
            return copy;
        }

        return new XElement(element.Name.LocalName, element.Elements().Select(child => StripNamespaces(child)));
    }

    /// <summary>
    /// Parses one page into tessellated elements, then scales and offsets them into sheet units
    /// using the drawing's settings and the caller's options.
    /// </summary>
    private static List<LayoutElement> ReadPage(string path, DrawingInfo drawing, IniFile properties, ResourceTable resources,
        Dictionary<string, EmbeddedFile> embeddedFiles, CacheStore cache, Dictionary<string, string[]> options, string folder)
    {
        bool flatten = false;
        double scaleFactor = 1d;
        Vector3 xAxis = new Vector3(0.0d, 0.0d, 1d);
        Vector3 yAxis = new Vector3(-1d, 0.0d, 0.0d);
        foreach (KeyValuePair<string, string[]> option in options)
        {
            // Option keys are upper-cased before matching. Flatten only needs the key to be
            // present, while the other options read their first value.
            string key = option.Key.ToUpper();
            if (key == StringResolver.Resolve(539552429))
            {
                flatten = true;
            }
            else if (key == StringResolver.Resolve(539543605))
            {
                scaleFactor = double.Parse(option.Value[0], CultureInfo.InvariantCulture);
            }
            else if (key == StringResolver.Resolve(539543589))
            {
                xAxis = Vector3.Parse(option.Value[0]);
            }
            else if (key == StringResolver.Resolve(539543578))
            {
                yAxis = Vector3.Parse(option.Value[0]);
            }
        }

        List<LayoutElement> elements = new List<LayoutElement>();
        // When the path contains the marker, everything from the first '?' is cut off;
        // CheckCharacters is off so characters that are invalid in XML do not stop parsing.
        XmlReader reader =
            XmlReader.Create(
                path.Contains(StringResolver.Resolve(539552391))
                    ? path.Substring(0, path.IndexOf('?'))
                    : path,
                new XmlReaderSettings() { CheckCharacters = false });
        XDocument document = XDocument.Load(reader, LoadOptions.None);
        reader.Close();
        // The page root must carry width and height attributes in invariant number format; the
        // height is used for the vertical offset below.
        drawing.Width = double.Parse(document.Root.Attribute(StringResolver.Resolve(539552511)).Value,
            CultureInfo.InvariantCulture);
        drawing.Height = double.Parse(document.Root.Attribute(StringResolver.Resolve(539552499)).Value,
            CultureInfo.InvariantCulture);
        // Each root child is parsed with a fresh root transform, so underline linking only pairs
        // shapes from the same child.
        foreach (XElement element in document.Root.Elements())
        {
            List<GeometryBuilders.Shape> shapes = GeometryBuilders.ParseElement(element,
                new GeometryBuilders.Transform2(StringResolver.Resolve(539552486), null, null),
                drawing, properties, resources, embeddedFiles, cache, folder, null);

            LinkUnderlines(shapes, cache);
            foreach (GeometryBuilders.Shape shape in shapes)
            {
                elements.AddRange(shape.Tessellate(0, flatten));
            }
        }

        // Without a nonzero drawing scale this default factor is used and the offset stays zero.
        double scale = 0.0002645833333333333;
        Point2D offset = Point2D.Zero();
        if (drawing.Scale.HasValue)
        {
            double? value = drawing.Scale;
            // A scale of zero is treated as absent, which also avoids a division by zero.
            if (!(value.GetValueOrDefault() == 0.0d & value.HasValue))
            {
                // With scaleFactor 1 and Scale 2 this gives 0.5 * 0.00672039495185704 =
                // 0.00336019747592852, and about 0.0001323 after the division by 25.4 below.
                scale = scaleFactor / drawing.Scale.Value * 0.00672039495185704;
                string unit = drawing.UnitName;
                // The division happens only when the unit equals the second resolved name.
                if (!(unit == StringResolver.Resolve(539552468)) && unit == StringResolver.Resolve(539552459))
                {
                    scale /= 25.4;
                }

                // This changes drawing.Origin in place. The axes are normalized so the dot
                // products below project the origin onto them without stretching it.
                drawing.Origin *= 0.3048;
                xAxis = xAxis.Normalize();
                yAxis = yAxis.Normalize();
                offset.X = Vector3.Dot(drawing.Origin.YZX, xAxis);
                offset.Y = -Vector3.Dot(drawing.Origin.YZX, yAxis);
                // The page height in scaled units is added to the vertical offset.
                offset.Y = drawing.Height * scale + offset.Y;
            }
        }

        // Every element gets the same scale and offset, including text labels whose underlines
        // were adjusted before tessellation.
        foreach (LayoutElement element in elements)
        {
            element.SetScale(scale);
            element.AddItem(offset);
        }

        return elements;
    }

    /// <summary>
    /// A path shape that directly follows an underlined text label is taken as its underline and
    /// fitted to the label; any other shape in between breaks the pairing.
    /// </summary>
    private static void LinkUnderlines(List<GeometryBuilders.Shape> shapes, CacheStore cache)
    {
        GeometryBuilders.TextLabelBuilder current = null;
        TextLabel label = null;
        foreach (GeometryBuilders.Shape shape in shapes)
        {
            // current is cleared by every shape that is not underlined text, so only the shape
            // right after the label is adjusted.
            if (current != null)
            {
                GeometryBuilders.PathBuilder line = shape as GeometryBuilders.PathBuilder;
                if (line != null)
                {
                    AdjustUnderline(line, label, current.FontData, cache);
                }
            }

            GeometryBuilders.TextLabelBuilder text = shape as GeometryBuilders.TextLabelBuilder;
            if (text != null && text.IsUnderlined)
            {
                current = text;
                // The label's first tessellated element must be a TextLabel, or the cast throws.
                label = (TextLabel)shape.Tessellate(0, false)[0];
            }
            else
            {
                current = null;
            }
        }
    }

    /// <summary>
    /// Stretches the underline to the rendered text width along the label's angle, sets its
    /// thickness from the text height and links it to the label's first index.
    /// </summary>
    private static void AdjustUnderline(GeometryBuilders.PathBuilder line, TextLabel label, byte[] fontData, CacheStore cache)
    {
        FreeTypeFace face = (FreeTypeFace)cache.LoadFont(fontData, FontFlags.None);
        // The width is measured from the shape built with the face loaded for this font data
        // through the cache.
        float width = (float)label.BuildShape(face, false, true, true).GetSize().X;
        float angle = label.Angle;
        if (line.Points.Count > 0)
        {
            if (line.Points[0].Count >= 2)
            {
                Point2D start = line.Points[0][0];
                // The start point stays and the end moves to start + (cos, sin) * width, with the
                // angle in radians; with angle 0, width 50 and start (10, 5), the end becomes (60,
                // 5).
                line.Points[0][1] = new Point2D(start.X + Math.Cos(angle) * width,
                    start.Y + Math.Sin(angle) * width);
            }
        }

        // A text height of 12 gives a line width of 0.6.
        line.LineWidth = label.TextHeight / 20f;
        line.LinkedIndex = label.FirstIndex;
    }

    /// <summary>
    /// Replaces the archive with the folder's current contents; passing false keeps entries
    /// relative to the folder root, the same layout ExtractToTemp unpacked.
    /// </summary>
    private static void Repack(string folder, string archivePath)
    {
        DeletePath(archivePath);
        ZipFile.CreateFromDirectory(folder, archivePath, CompressionLevel.Optimal, false);
    }

    /// <summary>
    /// Creates a new folder with a random six-character name and extracts the archive into it,
    /// overwriting files.
    /// </summary>
    private static string ExtractToTemp(string archivePath)
    {
        string tempRoot = GetTempRoot();
        string lastName = new DirectoryInfo(tempRoot).Name;
        Guid parsed;
        // When the temp root ends in a GUID-named folder, its parent is used; the cut is made at
        // the first occurrence of that name in the path.
        string baseFolder = Guid.TryParse(lastName, out parsed) ? tempRoot.Remove(tempRoot.IndexOf(lastName)) : tempRoot;
        string target;
        do
        {
            // Base64 text of a new GUID, with three resolved substrings removed, supplies the
            // random characters.
            string name = Convert.ToBase64String(Guid.NewGuid().ToByteArray())
                .Replace(StringResolver.Resolve(539581453), string.Empty)
                .Replace(StringResolver.Resolve(539581445), string.Empty)
                .Replace(StringResolver.Resolve(539594735), string.Empty);
            // Only the last six characters are kept, so names can collide; the loop retries until
            // the folder does not exist.
            name = name.Substring(name.Length - 6);
            target = Path.Combine(baseFolder, name);
        } while (Directory.Exists(target));

        Directory.CreateDirectory(target);
        ExtractArchive(archivePath, target, true);
        return target;
    }

    /// <summary>
    /// Without overwrite the library's plain extraction is used; with it, each entry is written by
    /// hand and may replace existing files.
    /// </summary>
    private static void ExtractArchive(string archivePath, string target, bool overwrite)
    {
        if (!overwrite)
        {
            ZipFile.ExtractToDirectory(archivePath, target);
            return;
        }

        string root = Path.GetFullPath(target);
        // The trailing separator makes the prefix check below match whole folder names only.
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
        {
            root += Path.DirectorySeparatorChar;
        }

        using (ZipArchive archive = ZipFile.OpenRead(archivePath))
        {
            foreach (ZipArchiveEntry entry in archive.Entries)
            {
                string fullPath = Path.GetFullPath(Path.Combine(target, entry.FullName));
                // Entries that resolve outside the target, such as "../x", are skipped.
                if (!fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                string directory = Path.GetDirectoryName(fullPath);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                // Directory entries have an empty Name, so for them only the folder above is
                // created.
                if (entry.Name != string.Empty)
                {
                    entry.ExtractToFile(fullPath, true);
                }
            }
        }
    }

    /// <summary>
    /// Maps resource ids to entries holding the resolved file path and display name.
    /// </summary>
    public sealed class ResourceTable
    {
        public ResourceTable()
        {
            this.Resources = new Dictionary<string, ResourceEntry>();
        }

        public Dictionary<string, ResourceEntry> Resources;
        public sealed class ResourceEntry
        {
            public string FullPath;
            public string Name;
            public byte[] Data;
        }
    }

    /// <summary>
    /// Section name to key/value dictionary, filled by ReadIniFile.
    /// </summary>
    public sealed class IniFile
    {
        public IniFile()
        {
            this.Sections = new Dictionary<string, Dictionary<string, string>>();
        }

        public Dictionary<string, Dictionary<string, string>> Sections;
    }

    public sealed partial class DrawingInfo
    {
        /// <summary>
        /// Default state before any reader runs; the version from the resolved default names the
        /// layer when no settings or layer file replaces it.
        /// </summary>
        public DrawingInfo()
        {
            this.Version = StringResolver.Resolve(539547330);
            this.Origin = new Vector3(0d, 0d, 0d);
            this.Entries = new Dictionary<string, object>();
        }

        public string Title;
        public string FileName;
        public bool Locked;
        public double Width;
        public double Height;
        public double? Scale;
        public string UnitName;
        public string Version;
        public Vector3 Origin;
        /// <summary>
        /// Keyed by layer name and holding mixed value types, so readers must type-check values as
        /// the text branch of ReadLayers does.
        /// </summary>
        public Dictionary<string, object> Entries;
        public sealed class LayerOptions
        {
            public string Text;
            public Point2D Anchor;
            public string Value;
            public bool ShowLabel;
            public bool ShowBorder;
            public bool ShowFrame;
        }

        public sealed class BlockDefinition
        {
            public string Name;
        }
    }

    /// <summary>
    /// One file found through an embedded-file list: the file name used as its key, its tag, its
    /// bytes and its path built from the source's directory.
    /// </summary>
    public sealed class EmbeddedFile
    {
        public string FileName;
        public string Tag;
        public byte[] Data;
        public string FullPath;
    }
}
