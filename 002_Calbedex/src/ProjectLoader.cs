/*
 * Loads a drawing package from either a folder or a zip archive. A zipped input is first expanded
 * into a fresh folder under the temp root. The package's index and manifest files then list its
 * parts. Each part is routed by kind into a shared MapSettings, a style table, an image table or a
 * set of resource files. The drawing part is parsed last, into scaled and translated elements. The
 * temporary copy can be re-zipped over the input before it is deleted.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

internal sealed partial class ProjectLoader : DrawingLoader
{
    /// <summary>
    /// Static and shared by every call. When non-null it replaces the system temp path as the root
    /// under which zipped packages are expanded.
    /// </summary>
    public static string TempRootOverride;

    private static string GetWorkingDirectory()
    {
        if (TempRootOverride != null)
        {
            return TempRootOverride;
        }

        return Path.GetTempPath();
    }

    /// <summary>
    /// Runs resolve, parse, optional repack and cleanup in that order. The callback gets the
    /// expanded folder and the parsed elements, and its true result re-zips that folder over
    /// inputPath. Elements and layers are written to drawing only when every step succeeded.
    /// </summary>
    public static void LoadPackage(string inputPath, ref Drawing drawing, Dictionary<string, string[]> options, FontCache fonts, Func<string, List<Element2>, bool> shouldRepack)
    {
        List<LayerInfo> layers = new List<LayerInfo>();
        List<Element2> elements = new List<Element2>();
        string workPath = null;

        try
        {
            // Either inputPath itself, for a folder, or a newly created temp folder holding the
            // unzipped copy. That difference is what the finally block tests before deleting
            // anything.
            workPath = ResolveManifestPath(inputPath);
            if (workPath == null)
            {
                // The package was not found.
                drawing = null;
            }

            // Parse package.
            elements = ParsePackage(workPath, out layers, options, fonts);

            // Check if repacking is necessary.
            if (shouldRepack != null && shouldRepack(workPath, elements))
            {
                // Create new archive.
                ArchivePackage(workPath, inputPath);
            }
        }
        catch (System.NotSupportedException nse)
        {
            // Both handlers rethrow, so callers still see the failure, and the finally block has
            // already removed any temporary copy by then.
            throw nse;
        }
        catch (Exception)
        {
            throw;
        }
        finally
        {
            // When an uncompressed package was not provided, clean up our temporary folder.
            if (workPath != inputPath)
            {
                // Runs on success and on failure. It only deletes folders this call created, never
                // a folder the caller passed in. Repacking happens inside the try, so the archive
                // is built before its source folder is removed.
                CleanWorkingDirectory(workPath);
            }
        }

        // Give results back to the drawing.
        drawing.Entities = elements;
        // Any exception above skips these assignments, so a failed load leaves the drawing's
        // previous entities and layers in place.
        drawing.Layers = layers;
    }

    /// <summary>
    /// 	This method is responsible for preparing a package for conversion.
    /// 	If the package has been compressed, it will be unzipped.
    /// </summary>
    /// <param name="inputPath">
    /// 	File-system path to the package.
    /// </param>
    /// <returns>
    /// 	Directory where the package is available in an expanded form.
    /// </returns>
    protected static string ResolveManifestPath(string inputPath)
    {
        // A plain file is taken to be a zip archive and expanded into a new working folder.
        if (File.Exists(inputPath))
        {
            return GetUnzipCopy(inputPath);
        }
        else if (Directory.Exists(inputPath))
        {
            // A folder is used in place, with no copy made.
            return inputPath;
        }

        // Neither a file nor a folder exists at this path.
        throw new FileNotFoundException();
    }

    /// <summary>
    /// Accepts a folder or a file path. File.GetAttributes throws for a missing path, and that
    /// exception is swallowed, so a missing path is a no-op. A deletion that fails partway also
    /// fails silently.
    /// </summary>
    private static void CleanWorkingDirectory(string directoryPath)
    {
        // Delete the directory.
        // If ignoring exceptions, check to see if the path refers to a file.
        try
        {
            // If a directory.
            FileAttributes attr = File.GetAttributes(directoryPath);
            // Recursive delete, so the whole expanded package goes. Once it is gone the file check
            // below finds nothing.
            if ((attr & FileAttributes.Directory) == FileAttributes.Directory)
            {
                Directory.Delete(directoryPath, true);
            }

            // If a file.
            if (File.Exists(directoryPath))
            {
                File.Delete(directoryPath);
            }
        }
        catch (Exception)
        {
            // Ignore exceptions.
        }
    }

    /// <summary>
    /// 	Safely parse a sequence of characters into the ResourceKind enumeration.
    /// </summary>
    /// <param name="kindName">
    /// 	A string to translate to a ResourceKind enumerated value
    /// </param>
    /// <returns>
    /// 	ResourceKind that corresponds to the string provided, or ResourceKind.Unknown if not recognized
    /// </returns>
    private static ResourceKind ParseResourceKind(string kindName)
    {
        // The input is lowered first, so a name in any casing maps to the same kind.
        string kind = kindName.ToLower();
        if (kind == StringResolver.ResolveString(-1736906246))
            return ResourceKind.ImageTable;
        if (kind == StringResolver.ResolveString(-1736906273))
            return ResourceKind.Layout;
        // Two different names both map to the drawing part.
        if (kind == StringResolver.ResolveString(-1736906389) || kind == StringResolver.ResolveString(-1736906461))
            return ResourceKind.Drawing;
        if (kind == StringResolver.ResolveString(-1736906382))
            return ResourceKind.Properties;
        if (kind == StringResolver.ResolveString(-1736906587))
            return ResourceKind.Styles;
        if (kind == StringResolver.ResolveString(-1736906551))
            return ResourceKind.Thumbnail;
        if (kind == StringResolver.ResolveString(-1736906489))
            return ResourceKind.Signature;
        if (kind == StringResolver.ResolveString(-1736906595))
            return ResourceKind.Metadata;
        if (kind == StringResolver.ResolveString(-1736906522))
            return ResourceKind.Relationships;
        if (kind == StringResolver.ResolveString(-1736906611))
            return ResourceKind.Font;
        if (kind == StringResolver.ResolveString(-1736906412))
            return ResourceKind.Resources;
        return ResourceKind.Unknown;
    }

    /// <summary>
    /// The index file decides between two layouts. When it is absent, a short two-step link chain
    /// leads straight to the drawing file. Otherwise a manifest lists typed parts, which are
    /// gathered before the drawing is parsed. Both paths return exactly one layer.
    /// </summary>
    private static List<Element2> ParsePackage(string directoryPath, out List<LayerInfo> layers, Dictionary<string, string[]> options, FontCache fonts)
    {
        List<Element2> allNodes = new List<Element2>();

        // Load package.
        string indexFile = Path.Combine(directoryPath, StringResolver.ResolveString(-1736906532));
        // Fallback layout, used when there is no index file.
        if (!File.Exists(indexFile))
        {
            // Only the first matching element is read, and its attribute value becomes a path
            // relative to the package folder. The trim removes leading and trailing slashes of
            // either kind.
            XmlTextReader minimalRead = new XmlTextReader(Path.Combine(directoryPath, StringResolver.ResolveString(-1736906691)));
            minimalRead.DtdProcessing = DtdProcessing.Ignore;
            minimalRead.ReadToFollowing(StringResolver.ResolveString(-1736906721));
            minimalRead.MoveToAttribute(StringResolver.ResolveString(-1736847922));
            string linkPath = Path.Combine(directoryPath, minimalRead.Value.Trim('/', '\\'));
            minimalRead.Close();

            // The linked file is read in the same way to find the drawing file.
            XmlTextReader read = new XmlTextReader(linkPath);
            read.DtdProcessing = DtdProcessing.Ignore;
            read.ReadToFollowing(StringResolver.ResolveString(-1736906649));
            read.MoveToAttribute(StringResolver.ResolveString(-1736847922));
            string drawingFile = Path.Combine(directoryPath, read.Value.Trim('/', '\\'));
            read.Close();
            // The drawing is parsed with default settings and no styles, images or resources,
            // because this layout provides none.
            allNodes = ParseDrawing(drawingFile, new MapSettings(), null, null, null, fonts, options, directoryPath);

            // The single layer takes the package folder's own name.
            layers = new List<LayerInfo>(1);
            LayerInfo layer = new LayerInfo();
            layer.Index = 0;
            layer.IsHidden = false;
            layer.Name = Path.GetFileName(directoryPath);
            layers.Add(layer);

            return allNodes;
        }

        // Find the manifest.
        XmlTextReader tRead = new XmlTextReader(indexFile){DtdProcessing = DtdProcessing.Ignore};
        // The first matching index element holds the manifest's path inside the package.
        tRead.ReadToFollowing(StringResolver.ResolveString(-1736906639));
        tRead.MoveToAttribute(StringResolver.ResolveString(-1736847922));
        string is1 = tRead.Value.Replace('/', '\\');
        // Strips one leading separator so Path.Combine treats the path as relative, e.g.
        // "/doc/manifest.xml" becomes "doc\manifest.xml". An empty value throws here.
        if (is1[0] == '\\')
            is1 = is1.Substring(1);
        tRead.Close();

        string tFile = Path.Combine(directoryPath, is1);
        XmlTextReader tReadB = new XmlTextReader(tFile);
        tReadB.DtdProcessing = DtdProcessing.Ignore;
        // The manifest is parsed with XDocument, which reads the file on its own, separately from
        // tReadB.
        XDocument descriptor = XDocument.Load(tFile);
        tReadB.Close();

        // Prepare structure for package 'ingredients.'
        string drawingPath = null;
        LayerStyles styles = null;
        MapSettings settings = new MapSettings();
        ImageTable images = null;
        Dictionary<string, ResourceEntry> resources = new Dictionary<string, ResourceEntry>();
        // The root's namespace is used when matching manifest element names.
        XNamespace tNS = descriptor.Root.Name.Namespace;

        // Selects the first group whose marker attribute equals one fixed value, then its first
        // container, then every descendant of that container as a part. If no group matches,
        // FirstOrDefault yields null and the chain throws.
        foreach (XElement p in descriptor.Descendants(tNS + StringResolver.ResolveString(-1736906663))
            .FirstOrDefault(e => e.Attribute(StringResolver.ResolveString(-1736847386)).Value == StringResolver.ResolveString(-1736906311))
            .Descendants(tNS + StringResolver.ResolveString(-1736910929)).FirstOrDefault()
            .Descendants())
        {
            ResourceKind kind = ParseResourceKind(p.Attribute(StringResolver.ResolveString(-1736906338)).Value);
            // Substring(1) drops the part path's leading character, assumed to be a separator, so
            // the path combines under the package folder.
            string partPath = Path.Combine(directoryPath, p.Attribute(StringResolver.ResolveString(-1736906351)).Value.Replace('/', '\\').Substring(1));
            switch (kind)
            {
                case ResourceKind.Layout:
                    // Layout, Properties and Resources all write into the same settings object.
                    // When two parts set the same field, such as Crs, the one later in manifest
                    // order wins.
                    ReadMapSettings(partPath, settings);
                    break;
                case ResourceKind.Styles:
                    styles = ReadLayerStyles(partPath);
                    break;
                case ResourceKind.Drawing:
                    // Only the path is kept here. Parsing waits until after the loop so that every
                    // other part has been applied first, whatever the manifest order.
                    drawingPath = partPath;
                    break;
                case ResourceKind.ImageTable:
                    images = ReadImageTable(partPath);
                    break;
                case ResourceKind.Properties:
                    ReadProperties(partPath, settings);
                    break;
                case ResourceKind.Resources:
                    // Dictionary.Add throws when two resource parts yield the same file name.
                    foreach (KeyValuePair<string, ResourceEntry> item in ReadResources(partPath, directoryPath, settings))
                        resources.Add(item.Key, item.Value);
                    break;
            }
        }

        // Embedded resources become image elements.
        foreach (ResourceEntry n in resources.Values)
        {
            // Resource images are added ahead of the drawing's elements. Each carries the
            // resource's label and raw bytes.
            ImageElement image = new ImageElement(n.Group, n.Content);
            image.FileName = n.FileName;
            allNodes.Add(image);
        }

        // Make sure to include the drawing
        if (drawingPath != null)
        {
            // A manifest with no drawing part still returns the resource images.
            allNodes.AddRange(ParseDrawing(drawingPath, settings, styles, images, resources, fonts, options, directoryPath));
        }

        List<LayerInfo> packageLayers = new List<LayerInfo>(1);
        LayerInfo packageLayer = new LayerInfo();
        packageLayer.Index = 0;
        packageLayer.IsHidden = false;
        // The layer takes its name from the coordinate-system text, which is MapSettings' default
        // unless a part overrode it.
        packageLayer.Name = settings.Crs;
        packageLayers.Add(packageLayer);

        layers = packageLayers;
        return allNodes;
    }

    /// <summary>
    /// Walks the same manifest route as ParsePackage but returns only the resource images, without
    /// parsing the drawing. A zipped input is expanded into a new working folder first.
    /// </summary>
    public static List<ImageElement> ReadLayerList(string path)
    {
        string root = ResolveManifestPath(path);

        XmlTextReader indexReader = new XmlTextReader(Path.Combine(root, StringResolver.ResolveString(-1736906532)));
        indexReader.DtdProcessing = DtdProcessing.Ignore;
        string manifestName;
        using (indexReader)
        {
            indexReader.ReadToFollowing(StringResolver.ResolveString(-1736906639));
            indexReader.MoveToAttribute(StringResolver.ResolveString(-1736847922));
            manifestName = indexReader.Value.Replace('/', '\\');
            if (manifestName[0] == '\\')
            {
                manifestName = manifestName.Substring(1);
            }
        }

        string manifestPath = Path.Combine(root, manifestName);
        XmlTextReader manifestReader = new XmlTextReader(manifestPath);
        manifestReader.DtdProcessing = DtdProcessing.Ignore;
        XDocument manifest;
        using (manifestReader)
        {
            manifest = XDocument.Load(manifestPath);
        }

        // Throwaway settings. ReadResources needs a target for its units value, and that value is
        // not used here.
        MapSettings settings = new MapSettings();
        XNamespace manifestNamespace = manifest.Root.Name.Namespace;

        // Same group, container and part selection as ParsePackage, filtered to resource parts.
        // Each resource file is flattened to one image per file found.
        return manifest.Descendants(manifestNamespace + StringResolver.ResolveString(-1736906663))
            .FirstOrDefault(e => e.Attribute(StringResolver.ResolveString(-1736847386)).Value == StringResolver.ResolveString(-1736906311))
            .Descendants(manifestNamespace + StringResolver.ResolveString(-1736910929)).FirstOrDefault()
            .Descendants()
            .Where(e => ParseResourceKind(e.Attribute(StringResolver.ResolveString(-1736906338)).Value) == ResourceKind.Resources)
            .Select(e => Path.Combine(root, e.Attribute(StringResolver.ResolveString(-1736906351)).Value.Replace('/', '\\').Substring(1)))
            .SelectMany(p => ReadResources(p, root, settings).Values)
            .Select(r =>
            {
                ImageElement image = new ImageElement(r.Group, r.Content);
                image.FileName = r.FileName;
                return image;
            })
            .ToList();
    }

    /// <summary>
    /// Fills FilePath and Label for each entry. Entries are keyed by an attribute matched on local
    /// name only, because StripNamespaces keeps attribute names as they were.
    /// </summary>
    private static ImageTable ReadImageTable(string filePath)
    {
        ImageTable table = new ImageTable();

        foreach (XElement e in StripNamespaces(XDocument.Load(filePath).Root).Elements(StringResolver.ResolveString(-1736910943)))
        {
            ImageTable.ImageEntry entry = new ImageTable.ImageEntry();
            // The entry is stored before its fields are set, which is fine because it is a
            // reference type. A repeated key replaces the earlier entry. A missing attribute makes
            // .Value throw.
            table.Images[e.Attributes().FirstOrDefault(a => a.Name.LocalName == StringResolver.ResolveString(-1736879117)).Value] = entry;
            // Image paths are relative to the folder that holds the table file.
            entry.FilePath = Path.Combine(Path.GetDirectoryName(filePath), e.Attribute(StringResolver.ResolveString(-1736910926)).Value);
            entry.Label = e.Attribute(StringResolver.ResolveString(-1736910948)).Value;
        }

        return table;
    }

    /// <summary>
    /// Reads key=value lines. Unknown keys and lines without '=' are ignored, and a missing file
    /// changes nothing.
    /// </summary>
    private static void ReadProperties(string filePath, MapSettings settings)
    {
        if (File.Exists(filePath))
        {
            foreach (string line in File.ReadAllLines(filePath))
            {
                int separator = line.IndexOf('=');
                // Splits at the first '=' only, so "a=b=c" gives key "a" and value "b=c". A line
                // starting with '=' has separator 0 and is skipped.
                if (separator > 0)
                {
                    string key = line.Substring(0, separator);
                    string value = line.Substring(separator + 1);
                    if (key == StringResolver.ResolveString(-1736907612))
                    {
                        settings.Crs = value;
                    }
                    else if (key == StringResolver.ResolveString(-1736910868))
                    {
                        // Invariant culture, so "1.5" parses the same on every locale. A malformed
                        // value throws.
                        settings.Scale = double.Parse(value, CultureInfo.InvariantCulture);
                    }
                    else if (key == StringResolver.ResolveString(-1736907433))
                    {
                        // The origin is used later in ParseDrawing to compute the translation.
                        settings.Origin = Vector3.Parse(value);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Declares each given prefix in advance, mapped to a fixed base URI followed by the prefix. A
    /// document can then use that prefix without declaring it and still parse.
    /// </summary>
    private static XDocument GetDocumentRobust(string filePath, string[] prefixes)
    {
        XmlNamespaceManager namespaces = new XmlNamespaceManager(new NameTable());
        foreach (string prefix in prefixes)
        {
            namespaces.AddNamespace(prefix, StringResolver.ResolveString(-1736910880) + prefix);
        }

        using (Stream stream = File.OpenRead(filePath))
        {
            XmlParserContext context = new XmlParserContext(null, namespaces, null, XmlSpace.Default);
            using (XmlReader reader = XmlReader.Create(stream, null, context))
            {
                return XDocument.Load(reader);
            }
        }
    }

    /// <summary>
    /// Reads one resource list and finds each listed file plus its suffixed variants on disk.
    /// Matching font files get their first 32 bytes restored. The results are keyed by file name,
    /// and the list's units value is copied into settings.
    /// </summary>
    private static Dictionary<string, ResourceEntry> ReadResources(string filePath, string containingDir, MapSettings settings)
    {
        Dictionary<string, ResourceEntry> results = new Dictionary<string, ResourceEntry>();
        XDocument resourceDocument = GetDocumentRobust(filePath, new string[] { StringResolver.ResolveString(-1736910858) });

        // Namespaces are stripped so elements can be found by local name. A missing container
        // element makes .Element return null, and the chain throws.
        foreach (XElement e in StripNamespaces(resourceDocument.Root).Element(StringResolver.ResolveString(-1736910901)).Elements(StringResolver.ResolveString(-1736910885)))
        {
            // Group comes from its own attribute, else from the file name in the path attribute.
            // An entry with neither is skipped.
            string group = string.Empty;
            if (e.Attribute(StringResolver.ResolveString(-1736911066)) != null)
            {
                group = e.Attribute(StringResolver.ResolveString(-1736911066)).Value;
            }
            else if (e.Attribute(StringResolver.ResolveString(-1736906351)) != null)
            {
                group = Path.GetFileName(e.Attribute(StringResolver.ResolveString(-1736906351)).Value);
            }
            else
            {
                continue;
            }

            // Label precedence: the first label attribute, then the second, then the group. The
            // entry's Group field later receives this label, not the group.
            string label = group;
            if (e.Attribute(StringResolver.ResolveString(-1736911046)) != null)
            {
                label = e.Attribute(StringResolver.ResolveString(-1736911046)).Value;
            }
            else if (e.Attribute(StringResolver.ResolveString(-1736911100)) != null)
            {
                label = e.Attribute(StringResolver.ResolveString(-1736911100)).Value;
            }

            string resourceUri = e.Attribute(StringResolver.ResolveString(-1736906351)).Value;
            string basePath = resourceUri.Substring(1);
            string extension = Path.GetExtension(resourceUri.Substring(1));
            // For "/img/logo.png": basePath "img/logo", extension ".png". Each variant is then
            // basePath + suffix + ".png".
            basePath = basePath.Substring(0, basePath.Length - extension.Length);

            // Look for the resource and its variants.
            List<string> suffixes = new List<string>();
            // The empty suffix comes first, so the plain file is tried before its three variants.
            // Each variant that exists becomes its own entry.
            suffixes.Add(string.Empty);
            suffixes.Add(StringResolver.ResolveString(-1736904957));
            suffixes.Add(StringResolver.ResolveString(-1736904943));
            suffixes.Add(StringResolver.ResolveString(-1736904859));

            foreach (string suffix in suffixes)
            {
                string relativePath = basePath + suffix + extension;
                string fileName = Path.GetFileName(relativePath);
                string fullPath = Path.Combine(Path.GetDirectoryName(resourceUri), fileName);
                string containingBase = Path.GetFullPath(containingDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                // Resolves the candidate and requires it to sit under containingDir,
                // case-insensitively, before reading. A "../" path that leaves the package is
                // skipped.
                if (Path.GetFullPath(Path.Combine(containingDir, relativePath)).StartsWith(containingBase, StringComparison.OrdinalIgnoreCase) && File.Exists(Path.Combine(containingDir, relativePath)))
                {
                    byte[] content = File.ReadAllBytes(Path.Combine(containingDir, relativePath));
                    // Only files with one fixed extension go through this byte restore.
                    if (Path.GetExtension(resourceUri) == StringResolver.ResolveString(-1736911088))
                    {
                        // Restore an obfuscated font; the key is derived from its file name.
                        string keyName = string.Empty;
                        if (e.Attribute(StringResolver.ResolveString(-1736906351)) != null)
                        {
                            keyName = Path.GetFileNameWithoutExtension(resourceUri);
                        }
                        // The key comes from the file name without extension. new Guid throws
                        // FormatException when that name is not a GUID.
                        Guid keyGuid = new Guid(keyName);
                        string keyText = keyGuid.ToString(StringResolver.ResolveString(-1736911003));
                        byte[] key = new byte[16];
                        // Reads the first 32 characters of the formatted GUID as 16 two-digit hex
                        // pairs. The format string must put hex digits there.
                        for (int i = 0; i < key.Length; i++)
                        {
                            key[i] = Convert.ToByte(keyText.Substring(i * 2, 2), 16);
                        }
                        // XORs bytes 0 to 31 with the key read backwards: i=0 uses key[15], i=15
                        // uses key[0], i=16 wraps to key[15]. A file shorter than 32 bytes throws.
                        for (int i = 0; i < 32; i++)
                        {
                            int keyIndex = key.Length - i % key.Length - 1;
                            // The XOR changes content in place, so the ResourceEntry created below
                            // holds the restored bytes, not the bytes on disk.
                            content[i] ^= key[keyIndex];
                        }

                        // The target is built by plain string joining: containingDir, the
                        // resource's folder, a separator string and the name, plus a fixed new
                        // extension. The restored bytes are written to that path.
                        Uri target = new Uri(containingDir + Path.GetDirectoryName(resourceUri) + StringResolver.ResolveString(-1736854532) + Path.GetFileNameWithoutExtension(resourceUri) + StringResolver.ResolveString(-1736904724));
                        using (BinaryWriter writer = new BinaryWriter(File.OpenWrite(target.LocalPath)))
                        {
                            writer.Write(content);
                            writer.Close();
                        }
                    }

                    ResourceEntry newEntry = new ResourceEntry();
                    newEntry.FileName = fileName;
                    newEntry.Group = label;
                    newEntry.Content = content;
                    newEntry.FullPath = fullPath;
                    // Keyed by bare file name, so a same-named file from another folder replaces
                    // the earlier entry.
                    results[fileName] = newEntry;
                }
            }
        }

        // Units are read once per resource file. ParseDrawing compares this value to decide
        // whether to divide the scale by 25.4.
        XElement units = StripNamespaces(resourceDocument.Root).Element(StringResolver.ResolveString(-1736910979));
        if (units != null && units.Attribute(StringResolver.ResolveString(-1736910991)) != null)
        {
            settings.Units = units.Attribute(StringResolver.ResolveString(-1736910991)).Value;
        }

        return results;
    }

    /// <summary>
    /// Walks the root's children in document order as a small state machine. layerName and source
    /// carry over from one element to the next, and Layers values may be a LayerDefinition, a
    /// LayerGroup, a LayerReference or a bare source string.
    /// </summary>
    private static void ReadMapSettings(string filePath, MapSettings settings)
    {
        Dictionary<string, object> references = new Dictionary<string, object>();
        XDocument xdoc = XDocument.Load(filePath);
        // The root must carry a version attribute, or .Value throws.
        settings.Version = xdoc.Root.Attribute(StringResolver.ResolveString(-1736911035)).Value;
        string source = string.Empty;
        string layerName = string.Empty;
        bool visible = false;
        bool bold = false;
        bool hidden = false;

        foreach (XElement element in xdoc.Root.Elements())
        {
            string elementName = element.Name.LocalName;
            // One element type sets the coordinate-system text when its attribute is present.
            if (elementName == StringResolver.ResolveString(-1736911018))
            {
                if (element.Attribute(StringResolver.ResolveString(-1736854186)) != null)
                {
                    settings.Crs = element.Attribute(StringResolver.ResolveString(-1736854186)).Value;
                }
            }
            else if (elementName == StringResolver.ResolveString(-1736911193))
            {
                // A layer-definition element may carry a title. Its name attribute sets layerName
                // for the elements that follow.
                XElement titleElement = element.Element(StringResolver.ResolveString(-1736848133));
                if (titleElement != null && titleElement.Attribute(StringResolver.ResolveString(-1736911107)) != null)
                {
                    settings.Title = titleElement.Attribute(StringResolver.ResolveString(-1736911107)).Value;
                }

                layerName = element.Attribute(StringResolver.ResolveString(-1736911119)).Value;

                string field = null;
                // When there are several field children, the last one's value wins.
                foreach (XElement fieldElement in element.Elements(StringResolver.ResolveString(-1736911161)))
                {
                    field = fieldElement.Attribute(StringResolver.ResolveString(-1736854502)).Value;
                }

                // Reset for each definition. A missing flags element or attribute leaves the flag
                // false, and a present one is true only for one exact value.
                visible = false;
                bold = false;
                hidden = false;
                XElement flags = element.Element(StringResolver.ResolveString(-1736911151));
                XAttribute value;
                if (flags != null)
                {
                    value = flags.Attribute(StringResolver.ResolveString(-1736911324));
                    visible = value == null ? visible : value.Value == StringResolver.ResolveString(-1736847722);
                    value = flags.Attribute(StringResolver.ResolveString(-1736911297));
                    bold = value == null ? bold : value.Value == StringResolver.ResolveString(-1736847722);
                    value = flags.Attribute(StringResolver.ResolveString(-1736911348));
                    hidden = value == null ? hidden : value.Value == StringResolver.ResolveString(-1736847722);
                }

                // A definition with no field and all flags false is not stored, so any earlier
                // entry for that name stays.
                if (!(field != null || hidden || visible || bold))
                    continue;

                MapSettings.LayerDefinition definition = new MapSettings.LayerDefinition();
                definition.Field = field;
                definition.Visible = visible;
                definition.Bold = bold;
                definition.Hidden = hidden;
                settings.Layers[layerName] = definition;
            }
            else if (elementName == StringResolver.ResolveString(-1736900786))
            {
                // A text element attaches text only to an existing LayerDefinition of the same
                // name. Groups, references and unknown names are left alone.
                if (element.Attribute(StringResolver.ResolveString(-1736911332)) == null)
                    continue;

                layerName = element.Attribute(StringResolver.ResolveString(-1736911119)).Value;
                object existing;
                if (settings.Layers.TryGetValue(layerName, out existing) && existing is MapSettings.LayerDefinition)
                {
                    ((MapSettings.LayerDefinition)existing).Text = element.Attribute(StringResolver.ResolveString(-1736911332)).Value;
                }
            }
            else if (elementName == StringResolver.ResolveString(-1736911181))
            {
                // A group entry replaces whatever was stored under that name.
                layerName = element.Attribute(StringResolver.ResolveString(-1736911119)).Value;
                settings.Layers[layerName] = new MapSettings.LayerGroup();
            }
            else if (elementName == StringResolver.ResolveString(-1736911231))
            {
                // A reference is added only for a new name. It takes the most recent source seen,
                // which is empty before any source element.
                layerName = element.Attribute(StringResolver.ResolveString(-1736911119)).Value;
                if (settings.Layers.ContainsKey(layerName))
                    continue;

                MapSettings.LayerReference reference = new MapSettings.LayerReference();
                reference.Source = source;
                settings.Layers[layerName] = reference;
            }
            else if (elementName == StringResolver.ResolveString(-1736911213))
            {
                // A source element applies to the most recent layerName. With a source attribute
                // it creates a new reference and, when it has an id, registers it.
                if (element.Attribute(StringResolver.ResolveString(-1736854186)) != null)
                {
                    source = element.Attribute(StringResolver.ResolveString(-1736854186)).Value;
                    MapSettings.LayerReference reference = new MapSettings.LayerReference();
                    reference.Source = source;
                    settings.Layers[layerName] = reference;
                    if (element.Attribute(StringResolver.ResolveString(-1736854359)) != null)
                    {
                        references[element.Attribute(StringResolver.ResolveString(-1736854359)).Value] = reference;
                    }
                }
                else if (element.Attribute(StringResolver.ResolveString(-1736854359)) != null)
                {
                    // Reuses a reference registered earlier by id, so the id must appear first. An
                    // unknown id makes the indexer throw KeyNotFoundException.
                    settings.Layers[layerName] = references[element.Attribute(StringResolver.ResolveString(-1736854359)).Value];
                }
                else
                {
                    // With neither attribute, the bare source string itself is stored as the
                    // layer's value.
                    settings.Layers[layerName] = source;
                }
            }
        }
    }

    /// <summary>
    /// Streams the file and groups slot-to-type pairs under the most recent layout name. Each new
    /// layout element flushes the previous group, and the last group is flushed after the loop.
    /// </summary>
    private static LayerStyles ReadLayerStyles(string filePath)
    {
        XmlTextReader read = new XmlTextReader(filePath){DtdProcessing = DtdProcessing.Ignore};
        LayerStyles descriptor = new LayerStyles();
        Dictionary<string, string> definitions = null;
        string currentLayout = string.Empty;
        while (read.Read())
        {
            switch (read.NodeType)
            {
                case XmlNodeType.Element:
                    // Start of a new layout: the pairs collected so far are stored under the
                    // previous layout's name.
                    if (read.Name == StringResolver.ResolveString(-1736911251))
                    {
                        if (definitions != null)
                        {
                            descriptor.Styles[currentLayout] = definitions;
                        }

                        definitions = new Dictionary<string, string>();
                        // If the attribute is missing, the reader stays on the element, whose
                        // Value is empty, so the layout name becomes "".
                        read.MoveToAttribute(StringResolver.ResolveString(-1736911236));
                        currentLayout = read.Value;
                    }
                    else if (read.Name == StringResolver.ResolveString(-1736854517))
                    {
                        // Slots that come before any layout element are collected under the empty
                        // layout name.
                        if (definitions == null)
                            definitions = new Dictionary<string, string>();
                        read.MoveToAttribute(StringResolver.ResolveString(-1736851858));
                        string slot = read.Value;
                        read.MoveToAttribute(StringResolver.ResolveString(-1736854844));
                        string type = read.Value;
                        // A repeated slot within one layout keeps the last type.
                        definitions[slot] = type;
                    }
                    break;
            }
        }
        read.Close();

        // Flushes the final group. A repeated layout name replaces the earlier one.
        if (definitions != null)
        {
            descriptor.Styles[currentLayout] = definitions;
        }

        return descriptor;
    }

    /// <summary>
    /// Builds a namespace-free copy by recursion. Leaf elements keep their text and attributes,
    /// while elements with children keep only their children, so their own attributes and text are
    /// lost.
    /// </summary>
    private static XElement StripNamespaces(XElement element)
    {
        if (!element.HasElements)
        {
            // Attribute names are copied unchanged, so namespaced attributes keep their namespace.
            XElement copy = new XElement(element.Name.LocalName) { Value = element.Value };
            copy.Add(element.Attributes());
            return copy;
        }

        return new XElement(element.Name.LocalName, element.Elements().Select(e => StripNamespaces(e)));
    }

    /// <summary>
    /// Reads the rendering options, then parses each top-level drawing child into segments and
    /// builds elements from them. Finally every element is scaled and then translated, so the
    /// offset is in output units. The settings object is changed here: offsets and origin are
    /// written back into it.
    /// </summary>
    private static List<Element2> ParseDrawing(string filePath, MapSettings settings, LayerStyles styles, ImageTable images, Dictionary<string, ResourceEntry> resources, FontCache fonts, Dictionary<string, string[]> options, string directoryPath)
    {
        bool detailed = false;
        double unitFactor = 1d;
        Vector3 xDirection = new Vector3(0, 0, 1);
        Vector3 yDirection = new Vector3(-1, 0, 0);

        foreach (KeyValuePair<string, string[]> option in options)
        {
            // Option keys are upper-cased, so they match in any case. Only the first value of each
            // option is used.
            string key = option.Key.ToUpper();
            if (key == StringResolver.ResolveString(-1736911247))
            {
                detailed = true;
            }
            else if (key == StringResolver.ResolveString(-1736903687))
            {
                // A malformed number throws. The factor matters only when a map scale is present.
                unitFactor = double.Parse(option.Value[0], CultureInfo.InvariantCulture);
            }
            else if (key == StringResolver.ResolveString(-1736903735))
            {
                xDirection = Vector3.Parse(option.Value[0]);
            }
            else if (key == StringResolver.ResolveString(-1736903716))
            {
                yDirection = Vector3.Parse(option.Value[0]);
            }
        }

        List<Element2> elements = new List<Element2>();
        // A path containing the marker text is cut at its first '?', dropping any query suffix.
        // CheckCharacters=false lets invalid XML characters through.
        XmlReader reader = XmlReader.Create(filePath.Contains(StringResolver.ResolveString(-1736911441)) ? filePath.Substring(0, filePath.IndexOf('?')) : filePath, new XmlReaderSettings() { CheckCharacters = false });
        XDocument document = XDocument.Load(reader, LoadOptions.None);
        reader.Close();

        // The root must carry both offset attributes in invariant-culture number form.
        settings.OffsetX = double.Parse(document.Root.Attribute(StringResolver.ResolveString(-1736911449)).Value, CultureInfo.InvariantCulture);
        settings.OffsetY = double.Parse(document.Root.Attribute(StringResolver.ResolveString(-1736911429)).Value, CultureInfo.InvariantCulture);

        foreach (XElement child in document.Root.Elements())
        {
            // Each child is parsed with its own fresh boundary and the shared settings, styles,
            // images, resources and fonts.
            List<ShapeReader.SegmentBase> segments = ShapeReader.Parse(child, new ShapeReader.Boundary(StringResolver.ResolveString(-1736911480), null, null), settings, styles, images, resources, fonts, directoryPath, null);
            ApplyTextLeaders(segments, fonts);
            foreach (ShapeReader.SegmentBase segment in segments)
            {
                elements.AddRange(segment.BuildElements(0, detailed));
            }
        }

        // Default scale, used when the package sets no scale or a scale of zero.
        double scale = 0.0002645833333333333;
        Point2D2 offset = Point2D2.Origin();
        if (settings.Scale.HasValue && settings.Scale.Value != 0d)
        {
            // Example: unitFactor 2 and Scale 500 give 2/500 times the constant. A larger map
            // scale gives smaller output.
            scale = unitFactor / settings.Scale.Value * 0.00672039495185704;
            // A fixed units value divides the scale by 25.4.
            if (settings.Units == StringResolver.ResolveString(-1736911469))
            {
                scale /= 25.4;
            }

            // Scales the origin in place in the shared settings, so this must run only once per
            // settings object.
            settings.Origin *= 0.3048;
            xDirection = xDirection.Normalize();
            yDirection = yDirection.Normalize();
            // The directions are normalised first so that the dot products are pure projections. X
            // is only the origin's projection, while Y is negated and then shifted by OffsetY
            // times the scale.
            offset.X = Vector3.Dot(settings.Origin.AsVector, xDirection);
            offset.Y = -Vector3.Dot(settings.Origin.AsVector, yDirection);
            offset.Y = settings.OffsetY * scale + offset.Y;
        }

        // Scale comes before Translate. Swapping them would scale the offset as well.
        foreach (Element2 element in elements)
        {
            element.Scale(scale);
            element.Translate(offset);
        }

        return elements;
    }

    /// <summary>
    /// Pairs each text-bearing shape builder with the polygon clipper that directly follows it, and
    /// sizes that clipper to the text. Any other segment in between breaks the pairing.
    /// </summary>
    private static void ApplyTextLeaders(List<ShapeReader.SegmentBase> segments, FontCache fonts)
    {
        ShapeReader.ShapeElementBuilder builder = null;
        PathText text = null;
        foreach (ShapeReader.SegmentBase segment in segments)
        {
            // builder is non-null only when the previous segment had text.
            if (builder != null)
            {
                ShapeReader.PolygonClipper clipper = segment as ShapeReader.PolygonClipper;
                if (clipper != null)
                {
                    FitToText(clipper, text, builder.FontData, fonts);
                }
            }

            ShapeReader.ShapeElementBuilder candidate = segment as ShapeReader.ShapeElementBuilder;
            if (candidate != null && candidate.HasText)
            {
                builder = candidate;
                // The first built element must be a PathText, or the cast throws.
                text = (PathText)segment.BuildElements(0, false)[0];
            }
            else
            {
                // Cleared so that only the segment right after a text builder is fitted.
                builder = null;
            }
        }
    }

    /// <summary>
    /// Measures the text's width with its font, then sets the first path's second point to start +
    /// width*(cos, sin) of the text angle. The angle goes to Math.Cos as is, so it is in radians.
    /// Example: width 10 and angle 0 put the second point 10 units right of the first.
    /// </summary>
    private static void FitToText(ShapeReader.PolygonClipper clipper, PathText text, byte[] fontData, FontCache fonts)
    {
        var font = fonts.LoadFont(fontData, FontVariant.Regular);
        // The font is loaded from the builder's own font bytes, always in the regular variant.
        float width = (float)text.BuildGeometry(font, false, true, true).GetSize().X;
        float angle = text.Angle;
        if (clipper.Paths.Count > 0)
        {
            if (clipper.Paths[0].Count >= 2)
            {
                Point2D2 start = clipper.Paths[0][0];
                // Paths with fewer than two points are not moved, but size and color are still
                // copied.
                clipper.Paths[0][1] = new Point2D2(start.X + Math.Cos(angle) * width, start.Y + Math.Sin(angle) * width);
            }
        }
        // The clipper's text size is the text size divided by 20.
        clipper.TextSize = text.Size / 20f;
        clipper.ColorValue = text.Color;
    }

    /// <summary>
    /// Zips the contents of parentPath, without a top-level folder, into outputPath.
    /// </summary>
    private static void ArchivePackage(string parentPath, string outputPath)
    {
        // Make sure we won't be an accomplice to the deletion of user assets.
        if (Directory.Exists(outputPath))
        {
            // An existing folder at the output is never replaced. So repacking does nothing when
            // the input was an uncompressed folder.
            return;
        }

        // Removes an existing file first, because ZipFile.CreateFromDirectory throws when the
        // destination exists.
        CleanWorkingDirectory(outputPath);

        // Compress the package.
        ZipFile.CreateFromDirectory(parentPath, outputPath, CompressionLevel.Optimal, false);
    }

    /// <summary>
    /// 	Create an expanded copy of a zipped package.
    /// </summary>
    /// <param name="zipPath">
    /// 	File-system path for the .zip package to uncompress.
    /// </param>
    /// <returns>
    /// 	A directory containing an expanded copy of the package.
    /// </returns>
    private static string GetUnzipCopy(string zipPath)
    {
        // Always ends up creating a new folder, named with 6 random characters, directly under the
        // temp root.
        string copyPath = GetWorkingDirectory();
        string parentDir = new DirectoryInfo(copyPath).Name;

        // If we have already created a secondary path, do not create another one.
        if (Guid.TryParse(parentDir, out _))
        {
            // If the root's last segment parses as a GUID, the path is cut at the first occurrence
            // of that name. Example: root "/tmp/<guid>" becomes "/tmp/", so copies are not nested
            // inside it.
            copyPath = copyPath.Remove(copyPath.IndexOf(parentDir));
        }

        // Create a new subfolder
        string workPath;
        do
        {
            // Generate a directory name
            Guid dirName = Guid.NewGuid();
            // The 16 GUID bytes become 24 base64 characters. Three character sequences are
            // removed, and the last 6 remaining characters form the name.
            string c1 = Convert.ToBase64String(dirName.ToByteArray())
                .Replace(StringResolver.ResolveString(-1736876002), String.Empty)
                .Replace(StringResolver.ResolveString(-1736876010), String.Empty)
                .Replace(StringResolver.ResolveString(-1736854532), String.Empty);
            // Only 6 characters are kept, so the loop retries until the name is not already taken.
            c1 = c1.Substring(c1.Length - 6);

            // Recombine
            workPath = Path.Combine(copyPath, c1);
        }
        while (Directory.Exists(workPath));

        // Truly create subfolder
        Directory.CreateDirectory(workPath);
        // Always expands with overwrite, which takes the per-entry checked path.
        return UnzipCopy(zipPath, workPath, true);
    }

    /// <summary>
    /// 	Create an expanded copy of a zipped package.
    /// </summary>
    /// <param name="zipPath">
    /// 	File-system path for the .zip package to uncompress.
    /// </param>
    /// <param name="workPath">
    /// 	File-system path representing a directory to expand the compressed files.
    /// </param>
    /// <param name="overwrite">
    /// 	Allow overwrites of the target directory?
    /// </param>
    /// <returns>
    /// 	A directory containing an expanded copy of the package.
    /// </returns>
    private static string UnzipCopy(string zipPath, string workPath, bool overwrite)
    {
        // Check preservation setting.
        if (!overwrite)
        {
            // Without overwrite, extraction is left to the library in one call.
            ZipFile.ExtractToDirectory(zipPath, workPath);
            return workPath;
        }

        // Normalises the folder with a trailing separator, so that "/a/b" cannot match a sibling
        // "/a/bc".
        string basePath = Path.GetFullPath(workPath);
        if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
        {
            basePath += Path.DirectorySeparatorChar;
        }

        // Open compressed package for read.
        using (ZipArchive archive = ZipFile.OpenRead(zipPath))
        {
            // Check all entries in the archive.
            foreach (ZipArchiveEntry entry in archive.Entries)
            {
                // Each entry's full path is resolved and must sit inside the folder. A "../" entry
                // aborts the whole extraction with an IOException.
                string eP = Path.GetFullPath(Path.Combine(workPath, entry.FullName));
                if (!eP.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                {
                    throw new IOException("Extracting the archive entry would place it outside the target directory.");
                }

                string parentPath = Path.GetDirectoryName(eP);

                // Insure that the target directory exists.
                if (!Directory.Exists(parentPath))
                {
                    // Creates parent folders, including those for folder entries.
                    Directory.CreateDirectory(parentPath);
                }

                // Extract and overwrite.
                if (entry.Name != String.Empty)
                {
                    // Entries with an empty Name are folder entries and have already been created
                    // above. Files overwrite any existing copy.
                    entry.ExtractToFile(eP, true);
                }
            }
        }

        return workPath;
    }

    /// <summary>
    /// Maps a layout name to that layout's slot-to-type pairs. ReadLayerStyles fills it.
    /// </summary>
    public sealed class LayerStyles
    {
        public Dictionary<string, Dictionary<string, string>> Styles = new Dictionary<string, Dictionary<string, string>>();
    }

    /// <summary>
    /// Images keyed by their id attribute. ReadImageTable fills FilePath and Label.
    /// </summary>
    public sealed class ImageTable
    {
        public Dictionary<string, ImageEntry> Images = new Dictionary<string, ImageEntry>();

        public sealed class ImageEntry
        {
            public string FilePath;
            public string Label;
            public byte[] Data;
        }
    }

    public sealed partial class MapSettings
    {
        /// <summary>
        /// Filled by the layout and property parts. ParseDrawing reads the scale, units, offsets
        /// and origin from it.
        /// </summary>
        public string Title;
        public string Version;
        public bool IsEnabled;
        public double OffsetX;
        public double OffsetY;
        public double? Scale;
        public string Units;
        /// <summary>
        /// Default coordinate-system text. It also names the package layer when no part overrides
        /// it.
        /// </summary>
        public string Crs = StringResolver.ResolveString(-1736906268);
        public Vector3 Origin = new Vector3(0, 0, 0);
        /// <summary>
        /// Values are of mixed type: LayerDefinition, LayerGroup, LayerReference or a plain source
        /// string. Readers must type-check them, as the text-element branch of ReadMapSettings
        /// does.
        /// </summary>
        public Dictionary<string, object> Layers = new Dictionary<string, object>();

        /// <summary>
        /// Created only when the definition has a field or at least one true flag. Text is attached
        /// later by a matching text element.
        /// </summary>
        public sealed class LayerDefinition
        {
            public string Text;
            public Point2D2 Position;
            public string Field;
            public bool Visible;
            public bool Bold;
            public bool Hidden;
        }

        /// <summary>
        /// May be shared by several layer names when later source elements refer to its id.
        /// </summary>
        public sealed class LayerReference
        {
            public string Source;
        }
    }

    /// <summary>
    /// One file found on disk. Group holds the chosen label, and FullPath joins the resource's
    /// folder with the file name.
    /// </summary>
    public sealed class ResourceEntry
    {
        public string FileName;
        public string Group;
        public byte[] Content;
        public string FullPath;
    }
}
