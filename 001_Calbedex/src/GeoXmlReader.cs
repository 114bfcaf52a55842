using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

/// <summary>
/// Static reader that turns XML files into SearchResult and KeyValueItem values. Each public entry
/// point loads the file itself, resets DefaultNamespace from the root and then passes elements to
/// private helpers. Most failures come back as text in Label or Value rather than as exceptions,
/// but not every path is guarded.
/// </summary>
internal sealed class GeoXmlReader
{
    /// <summary>
    /// Shared mutable state for every method. Each public loader overwrites it with the root
    /// element's namespace before any helper reads it, so helpers such as BuildSource or ParseBox
    /// only match elements correctly after that assignment. Names joined with namespaceDesc use the
    /// first descendant's namespace instead.
    /// </summary>
    public static XNamespace DefaultNamespace = XNamespace.None;

    /// <summary>
    /// Reads the threads element once. It fills Items from its viewset children, then Children from
    /// its upload-batch children. Any exception ends up as its message in Label. That includes a
    /// missing threads element, because ReadViewsets then calls Elements on null.
    /// </summary>
    public static SearchResult LoadDocument(string path)
    {
        SearchResult result = new SearchResult();
        try
        {
            XElement root = XDocument.Load(path).Root;
            if (root == null)
            {
                result.Label = StringResolver.Resolve(539555963);
                return result;
            }

            // Must happen before the helpers run, since every element name below is built from
            // this namespace.
            DefaultNamespace = root.Name.Namespace;
            // Takes the namespace of the first descendant in document order. First throws on a
            // root with no children, and the catch reports that in Label.
            XNamespace namespaceDesc = root.Descendants().First().Name.Namespace;
            XElement threads = root.Element(DefaultNamespace + StringResolver.Resolve(539555928));
            // Order matters on failure: if ReadUploadBatches throws, Items stays populated while
            // Label holds the message and Children stays unset.
            result.Items = ReadViewsets(threads, root, namespaceDesc);
            result.Children = ReadUploadBatches(threads, namespaceDesc);
        }
        catch (Exception ex)
        {
            result.Label = ex.Message;
        }
        return result;
    }

    /// <summary>
    /// Builds one ExportJob per matching child of threads, in document order. Missing child
    /// elements give null fields rather than errors. Source and target names use namespaceDesc,
    /// while the settings name and values use DefaultNamespace.
    /// </summary>
    private static List<ExportJob> ReadViewsets(XElement threads, XElement root, XNamespace namespaceDesc)
    {
        List<XElement> viewsets = threads.Elements(DefaultNamespace + StringResolver.Resolve(539547513)).ToList();
        List<ExportJob> jobs = new List<ExportJob>();
        foreach (XElement viewset in viewsets)
        {
            XElement source = viewset.Element(namespaceDesc + StringResolver.Resolve(539588952));
            XElement target = viewset.Element(namespaceDesc + StringResolver.Resolve(539555852));
            // Null when the viewset has neither a template attribute nor a matching fallback
            // candidate elsewhere in the document.
            string output = BuildSource(root, viewset, namespaceDesc);
            string name = viewset.Element(DefaultNamespace + StringResolver.Resolve(539555913))?.Value;
            // Yields one entry per matching child, with null where that child lacks the inner
            // element. The Values count therefore always equals the number of matching children.
            List<string> values = viewset.Elements(DefaultNamespace + StringResolver.Resolve(539557820))
                .ToList()
                .Select(x => x.Element(DefaultNamespace + StringResolver.Resolve(539556054))?.Value)
                .ToList();
            ExportJob job = new ExportJob
            {
                SourceName = source?.Value,
                TargetName = target?.Value,
                OutputPath = output
            };
            job.Settings = new NamedStringList
            {
                Name = name,
                Values = values
            };
            jobs.Add(job);
        }
        return jobs;
    }

    /// <summary>
    /// Builds one batch per matching child of threads, each with its file entries. The integer
    /// fields use TryParse, so missing or malformed text becomes 0. The size and offset use strict
    /// parsing, so one bad file element aborts the whole LoadDocument call through its catch.
    /// </summary>
    private static List<ModelUploadBatch> ReadUploadBatches(XElement threads, XNamespace namespaceDesc)
    {
        List<XElement> items = threads.Elements(DefaultNamespace + StringResolver.Resolve(539556054)).ToList();
        List<ModelUploadBatch> batches = new List<ModelUploadBatch>();
        foreach (XElement item in items)
        {
            string projectId = item.Element(namespaceDesc + StringResolver.Resolve(539555852))?.Value;
            XElement link = item.Element(namespaceDesc + StringResolver.Resolve(539557796));
            // Splits on both ':' and '/' and keeps the last segment, so "a:b/c" gives "c". A value
            // ending in a separator gives an empty string, and a missing link element gives null.
            string projectName = link?.Value.Split(':', '/').Last();
            // The same resolved constant is used for every batch; nothing from the XML feeds the
            // token.
            string token = StringResolver.Resolve(539557777);
            List<ModelFileEntry> files = new List<ModelFileEntry>();
            foreach (XElement fileElement in item.Elements(DefaultNamespace + StringResolver.Resolve(539557879)))
            {
                string fileName = fileElement.Element(namespaceDesc + StringResolver.Resolve(539555852))?.Value;
                // TryParse with no culture argument uses the current culture and leaves 0 when the
                // element is missing or not an integer.
                int.TryParse(fileElement.Element(DefaultNamespace + StringResolver.Resolve(539557862))?.Value, out int index);
                int.TryParse(fileElement.Element(DefaultNamespace + StringResolver.Resolve(539557846))?.Value, out int revision);
                int.TryParse(fileElement.Element(DefaultNamespace + StringResolver.Resolve(539557829))?.Value, out int startLevel);
                int.TryParse(fileElement.Element(DefaultNamespace + StringResolver.Resolve(539557683))?.Value, out int endLevel);
                // A missing size element passes null to double.Parse, which throws
                // ArgumentNullException.
                double size = double.Parse(fileElement.Element(DefaultNamespace + StringResolver.Resolve(539557664))?.Value, Cultures.Invariant);
                // A missing offset element makes ParsePoint dereference null and throw.
                Point2D offset = ParsePoint(fileElement.Element(DefaultNamespace + StringResolver.Resolve(539557641)));
                files.Add(new ModelFileEntry
                {
                    FileName = fileName,
                    SizeMb = size,
                    RevisionNumber = revision,
                    Index = index,
                    OffsetX = offset.X,
                    OffsetY = offset.Y,
                    StartLevel = startLevel,
                    EndLevel = endLevel
                });
            }

            batches.Add(new ModelUploadBatch
            {
                ProjectId = projectId,
                ProjectName = StringResolver.Resolve(539557749) + (projectName == StringResolver.Resolve(539557737) ? StringResolver.Resolve(539557724) : projectName),
                UploadToken = token,
                Files = files
            });
        }
        return batches;
    }

    /// <summary>
    /// Splits on single spaces and parses each token with invariant culture. The first two numbers
    /// become X and Y and any extra are ignored, so "12.5 -3" gives (12.5, -3). Doubled spaces
    /// create an empty token that fails to parse, and fewer than two tokens throws on the index.
    /// </summary>
    private static Point2D ParsePoint(XElement element)
    {
        double[] values = Array.ConvertAll(element.Value.Split(' '), x => double.Parse(x, Cultures.Invariant));
        return new Point2D(values[0], values[1]);
    }

    /// <summary>
    /// fromPlan wins over fromThread, so (true, true) reads the plan. With both false the result is
    /// null.
    /// </summary>
    public static KeyValueItem ResolveLink(string path, string name, bool fromPlan, bool fromThread)
    {
        if (fromPlan)
        {
            return ResolveFromPlan(path, name);
        }
        if (!fromThread)
        {
            return null;
        }
        return ResolveFromThread(path, name);
    }

    /// <summary>
    /// Same dispatch as ResolveLink but keeps only Key. Any error text in Value is dropped, so
    /// callers see null (or an empty string from the thread path) on failure.
    /// </summary>
    public static string ResolveLinkUrl(string path, string name, bool fromPlan, bool fromThread)
    {
        if (fromPlan)
        {
            KeyValueItem item = ResolveFromPlan(path, name);
            return item?.Key;
        }
        if (!fromThread)
        {
            return null;
        }
        return ResolveFromThread(path, name)?.Key;
    }

    /// <summary>
    /// Every early failure returns Key null with a message in Value: load error, missing root,
    /// missing plan, or a base-link failure. On success Key is the base link, then an optional
    /// layer parameter, then a separator and the given name.
    /// </summary>
    private static KeyValueItem ResolveFromPlan(string path, string name)
    {
        KeyValueItem result = new KeyValueItem();
        XDocument document;
        try
        {
            document = XDocument.Load(path);
        }
        catch (Exception ex)
        {
            result.Value = StringResolver.Resolve(539557713) + ex.Message;
            return result;
        }

        XElement root = document?.Root;
        if (root == null)
        {
            result.Value = StringResolver.Resolve(539555963);
            return result;
        }
        DefaultNamespace = root.Name.Namespace;
        XElement plan = root.Element(DefaultNamespace + StringResolver.Resolve(539557563));
        if (plan == null)
        {
            result.Value = StringResolver.Resolve(539557546);
            return result;
        }
        // BuildBaseLink reports failure as Key null with its own message in Value, which is passed
        // through unchanged.
        KeyValueItem link = BuildBaseLink(root, plan, path);
        if (link.Key == null)
        {
            result.Value = link.Value;
            return result;
        }
        // The layers element is passed through without a null check, so a plan that lacks it makes
        // AppendLayerParameter throw. That message comes back in Value.
        try
        {
            AppendLayerParameter(plan.Element(DefaultNamespace + StringResolver.Resolve(539547513)), ref link);
        }
        catch (Exception ex)
        {
            result.Value = ex.Message;
            return result;
        }
        result.Key = link.Key + StringResolver.Resolve(539557505) + name;
        return result;
    }

    /// <summary>
    /// Picks the viewset whose namespaceDesc-named child text equals name; with duplicates the
    /// first in document order wins. No match leaves viewset null, BuildSource returns null and
    /// Value gets the not-found message.
    /// </summary>
    private static KeyValueItem ResolveFromThread(string path, string name)
    {
        KeyValueItem result = new KeyValueItem();
        XDocument document;
        try
        {
            document = XDocument.Load(path);
        }
        catch (Exception ex)
        {
            result.Value = StringResolver.Resolve(539557713) + ex.Message;
            return result;
        }

        XElement root = document?.Root;
        if (root == null)
        {
            result.Value = StringResolver.Resolve(539555963);
            return result;
        }
        DefaultNamespace = root.Name.Namespace;
        // Unlike the load above, this First call is outside any try, so a root without children
        // throws to the caller.
        XNamespace namespaceDesc = root.Descendants().First().Name.Namespace;
        XElement threads = root.Element(DefaultNamespace + StringResolver.Resolve(539555928));
        if (threads == null)
        {
            result.Value = StringResolver.Resolve(539557618);
            return result;
        }
        XElement viewset = threads.Elements(DefaultNamespace + StringResolver.Resolve(539547513))
            .ToList()
            .Find(x => x.Element(namespaceDesc + StringResolver.Resolve(539555852))?.Value == name);
        result.Key = BuildSource(root, viewset, namespaceDesc);
        if (string.IsNullOrEmpty(result.Key))
        {
            result.Value = StringResolver.Resolve(539557588);
        }
        return result;
    }

    /// <summary>
    /// Produces the source text in one of two ways. Either it substitutes the view name into a
    /// template attribute on the viewset, or it builds a fallback from a document-wide candidate
    /// element. Afterwards an optional layer child replaces its wrapped layer name with the layer
    /// value.
    /// </summary>
    private static string BuildSource(XElement root, XElement viewset, XNamespace namespaceDesc)
    {
        if (root == null || viewset == null)
        {
            return null;
        }

        string source = viewset.Element(DefaultNamespace + StringResolver.Resolve(539557408))?.Attribute(StringResolver.Resolve(539557390))?.Value;
        XElement view = viewset.Element(DefaultNamespace + StringResolver.Resolve(539557503));
        string viewName = view?.Element(namespaceDesc + StringResolver.Resolve(539555852))?.Value;
        // string.Replace with a null replacement removes the placeholder, so a viewset without a
        // view name simply loses both placeholders.
        if (source != null)
        {
            source = source.Replace(StringResolver.Resolve(539557491), viewName);
            source = source.Replace(StringResolver.Resolve(539557477), viewName);
        }
        else
        {
            // Candidates are searched across the whole document, not just this viewset, so every
            // viewset that falls back shares the same prefix and differs only by view name.
            List<XElement> candidates = root.Descendants(namespaceDesc + StringResolver.Resolve(539557463)).ToList();
            if (!CollectionHelpers.HasItems(candidates))
            {
                return null;
            }
            // The fallback needs a candidate whose first attribute matches; without one there is
            // no source. A descendant under it is required, otherwise First throws. A missing view
            // name is replaced by a default text.
            XElement candidate = candidates.FirstOrDefault(x => x.FirstAttribute?.Value == StringResolver.Resolve(539556034));
            if (candidate == null)
            {
                return null;
            }
            // Result is the first attribute of the first matching descendant, then a resolved
            // separator, then the view name or a default text.
            source = candidate
                .Descendants(namespaceDesc + StringResolver.Resolve(539557447))
                .First()
                .FirstAttribute.Value + StringResolver.Resolve(539557309) + (viewName ?? StringResolver.Resolve(539547330));
        }

        XElement layer = viewset.Element(DefaultNamespace + StringResolver.Resolve(539557295));
        string layerName = layer?.Element(namespaceDesc + StringResolver.Resolve(539555852))?.Value;
        string layerValue = layer?.Element(DefaultNamespace + StringResolver.Resolve(539542864))?.Value;
        if (layer != null)
        {
            // The pattern is the layer name wrapped in two resolved delimiters. A null layer value
            // removes the pattern, and a layer without a name makes the pattern just the two
            // delimiters. Source is non-null here because both branches above either set it or
            // return.
            source = source.Replace(StringResolver.Resolve(539553256) + layerName + StringResolver.Resolve(539553248), layerValue);
        }
        return source;
    }

    /// <summary>
    /// Builds the base link from the plan, appends the layer parameter, reads plan-level bounds as
    /// a fallback, and then makes one job per layer node. Exceptions end up as their message in
    /// Label.
    /// </summary>
    public static SearchResult LoadFeatures(string path)
    {
        SearchResult result = new SearchResult();
        try
        {
            XElement root = XDocument.Load(path).Root;
            if (root == null)
            {
                result.Label = StringResolver.Resolve(539555963);
                return result;
            }

            DefaultNamespace = root.Name.Namespace;
            XElement plan = root.Element(DefaultNamespace + StringResolver.Resolve(539557563));
            // Safe to call before the plan null check because BuildBaseLink tolerates a null plan
            // and reports it through Key null.
            KeyValueItem link = BuildBaseLink(root, plan, path);
            // A missing plan and a failed base link share one message; the message from
            // BuildBaseLink is not used here.
            if (plan == null || string.IsNullOrWhiteSpace(link?.Key))
            {
                result.Label = StringResolver.Resolve(539557279);
                return result;
            }
            XElement layers = plan.Element(DefaultNamespace + StringResolver.Resolve(539547513));
            // The returned value is reused as the sheet name on every job. A plan without the
            // layers element makes this call throw before the null-conditional reads below are
            // reached.
            string layerValue = AppendLayerParameter(layers, ref link);
            XElement box = layers?.Element(DefaultNamespace + StringResolver.Resolve(539557368));
            XElement extent = layers?.Element(DefaultNamespace + StringResolver.Resolve(539557337));
            // Box takes precedence over extent. Null when neither exists, in which case each layer
            // must supply its own bounds or it is dropped.
            Bounds2 bounds = ParseBounds(box, extent);
            result.Items = CollectPlacemarks(layers, link.Key, layerValue, bounds);
        }
        catch (Exception ex)
        {
            result.Label = ex.Message;
        }
        return result;
    }

    /// <summary>
    /// Reads a link attribute from a fixed nested path under the plan's source element. When that
    /// attribute is absent or blank, it derives the link from the file path by text replacement. It
    /// then makes sure the link can take query parameters and appends a key, the first qualifying
    /// name, a fixed piece and a root attribute.
    /// </summary>
    private static KeyValueItem BuildBaseLink(XElement root, XElement plan, string path)
    {
        // Uses the implicit string-to-XNamespace conversion, so the attribute lookup below is
        // namespace-qualified.
        XNamespace linkNamespace = StringResolver.Resolve(539557313);
        KeyValueItem result = new KeyValueItem();
        XElement source = plan?.Element(DefaultNamespace + StringResolver.Resolve(539557150))?.Element(DefaultNamespace + StringResolver.Resolve(539557136));
        if (source == null || path == null)
        {
            result.Value = StringResolver.Resolve(539557123);
            return result;
        }

        string link = source.Element(DefaultNamespace + StringResolver.Resolve(539557214))
            ?.Element(DefaultNamespace + StringResolver.Resolve(539557200))
            ?.Element(DefaultNamespace + StringResolver.Resolve(539557447))
            ?.Element(DefaultNamespace + StringResolver.Resolve(539557189))
            ?.Attribute(linkNamespace + StringResolver.Resolve(539547341))?.Value;
        if (string.IsNullOrWhiteSpace(link))
        {
            link = path.Replace(StringResolver.Resolve(539557040), StringResolver.Resolve(539557136));
        }
        if (!link.EndsWith(StringResolver.Resolve(539557018)))
        {
            // Adds '?' when the last '/' segment has no query yet and '&' otherwise: "x/y" becomes
            // "x/y?" and "x/y?a=1" becomes "x/y?a=1&". Nothing is added when the link already ends
            // with the resolved terminator.
            link += ((link.Split('/').LastOrDefault() ?? string.Empty).Contains('?') ? '&' : '?').ToString();
        }

        string prefix = link;
        string key = StringResolver.Resolve(539557010);
        IEnumerable<XElement> names = source.Descendants(DefaultNamespace + StringResolver.Resolve(539555913));
        // Takes the first name element anywhere under source that starts with the resolved prefix.
        // With none, name is null and concatenates as empty.
        string name = names?.FirstOrDefault(x => x.Value.StartsWith(StringResolver.Resolve(539555892)))?.Value;
        link = prefix + key + name;
        link += StringResolver.Resolve(539556996);
        // A missing root attribute contributes nothing after the fixed piece.
        link = link + StringResolver.Resolve(539557082) + root.Attribute(StringResolver.Resolve(539606267))?.Value;
        result.Key = link;
        return result;
    }

    /// <summary>
    /// Checks the primary list first and consults the secondary one only when the primary is empty
    /// or yields no value. Returns the appended value, or null with Key untouched. A null layers
    /// argument throws on Descendants.
    /// </summary>
    private static string AppendLayerParameter(XElement layers, ref KeyValueItem link)
    {
        List<XElement> primary = layers.Descendants(DefaultNamespace + StringResolver.Resolve(539557066)).ToList();
        List<XElement> secondary = layers.Descendants(DefaultNamespace + StringResolver.Resolve(539557056)).ToList();
        if (CollectionHelpers.HasItems(primary))
        {
            string value = FindLayerValue(primary);
            if (value != null)
            {
                link.Key = link.Key + StringResolver.Resolve(539556918) + value;
                return value;
            }
        }
        if (CollectionHelpers.HasItems(secondary))
        {
            string value = FindLayerValue(secondary);
            if (value != null)
            {
                link.Key = link.Key + StringResolver.Resolve(539556906) + value;
                return value;
            }
        }
        return null;
    }

    /// <summary>
    /// True only when the root has a threads element with at least one matching child. Load and
    /// parse errors give false. Like the other loaders it also overwrites DefaultNamespace.
    /// </summary>
    public static bool HasLayers(string path)
    {
        try
        {
            XElement root = XDocument.Load(path).Root;
            if (root == null)
            {
                return false;
            }
            DefaultNamespace = root.Name.Namespace;
            XElement threads = root.Element(DefaultNamespace + StringResolver.Resolve(539555928));
            if (threads == null)
            {
                return false;
            }
            if (threads.Elements(DefaultNamespace + StringResolver.Resolve(539556054)).Any())
            {
                return true;
            }
        }
        catch (Exception)
        {
            return false;
        }
        return false;
    }

    /// <summary>
    /// An exact match is preferred over a prefix match regardless of position. If an element that
    /// only starts with the prefix comes before one with the exact text, the later exact one is
    /// returned. Null when neither exists.
    /// </summary>
    private static string FindLayerValue(List<XElement> elements)
    {
        string value = elements.FirstOrDefault(x => x.Value == StringResolver.Resolve(539555879))?.Value;
        if (value == null)
        {
            XElement match = elements.FirstOrDefault(x => x.Value.StartsWith(StringResolver.Resolve(539555863)));
            if (match == null)
            {
                return null;
            }
            value = match.Value;
        }
        return value;
    }

    /// <summary>
    /// Starts from the direct matching children of layers and descends through same-named children.
    /// Each visited node becomes a job through CreateExportJob. Nodes without usable bounds produce
    /// null and are filtered out at the end.
    /// </summary>
    private static List<ExportJob> CollectPlacemarks(XElement layers, string linkUrl, string linkSuffix, Bounds2 bounds)
    {
        List<XElement> roots = layers.Elements(DefaultNamespace + StringResolver.Resolve(539547513)).ToList();
        List<ExportJob> placemarks = new List<ExportJob>();
        TreeQueries.VisitTree<XElement>(
            roots,
            node => node.Elements(DefaultNamespace + StringResolver.Resolve(539547513)).ToList(),
            node => placemarks.Add(CreateExportJob(node, linkUrl, linkSuffix, bounds)),
            true);
        return placemarks.Where(x => x != null).ToList();
    }

    /// <summary>
    /// Returns null when neither the element nor the plan supplies bounds. The box is searched
    /// among all descendants but the extent only among direct children, so a layer without its own
    /// box can pick up the first box found in its subtree.
    /// </summary>
    private static ExportJob CreateExportJob(XElement element, string linkUrl, string sheetName, Bounds2 fallbackBounds)
    {
        string name = element.Element(DefaultNamespace + StringResolver.Resolve(539593029))?.Value;
        string source = element.Element(DefaultNamespace + StringResolver.Resolve(539588952))?.Value;
        // A missing name element still yields the link followed by the separator.
        string output = linkUrl + StringResolver.Resolve(539557505) + name;
        ExportJob job = new ExportJob();
        job.SourceName = source;
        job.TargetName = name;
        job.OutputPath = output;

        XElement box = element.Descendants(DefaultNamespace + StringResolver.Resolve(539557368)).FirstOrDefault();
        XElement extent = element.Element(DefaultNamespace + StringResolver.Resolve(539557337));
        // The layer's own bounds win; the plan-level bounds are used only when the layer has
        // neither box nor extent.
        Bounds2 bounds = ParseBounds(box, extent) ?? fallbackBounds;
        if (bounds == null)
        {
            return null;
        }

        // Missing or unparseable elevation becomes 0. Thousands separators are allowed, so
        // "1,250.5" parses as 1250.5.
        double.TryParse(element.Element(DefaultNamespace + StringResolver.Resolve(539556894))?.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double elevation);
        SheetBounds sheet = new SheetBounds
        {
            SheetName = sheetName,
            MinX = bounds.GetMinX(),
            MinY = bounds.GetMinY(),
            MaxY = bounds.GetMaxY(),
            MaxX = bounds.GetMaxX(),
            OffsetZ = elevation
        };
        XElement offset = element.Element(DefaultNamespace + StringResolver.Resolve(539622724));
        if (offset != null)
        {
            // Reads the same four attribute names that ParseExtent reads, but with strict parsing.
            // A missing attribute throws, which LoadFeatures reports in Label.
            sheet.ElevationMin = double.Parse(offset.Attribute(StringResolver.Resolve(539556868))?.Value, Cultures.Invariant);
            sheet.ElevationMax = double.Parse(offset.Attribute(StringResolver.Resolve(539556985))?.Value, Cultures.Invariant);
            sheet.OffsetX = double.Parse(offset.Attribute(StringResolver.Resolve(539556974))?.Value, Cultures.Invariant);
            sheet.OffsetY = double.Parse(offset.Attribute(StringResolver.Resolve(539556963))?.Value, Cultures.Invariant);
        }
        job.Bounds = sheet;
        return job;
    }

    /// <summary>
    /// Requires all four child elements or returns null. Values are stored exactly as given, with
    /// no swapping of min and max, unlike ParseExtent.
    /// </summary>
    private static Bounds2 ParseBox(XContainer box)
    {
        if (box == null)
        {
            return null;
        }

        // Passing false ignores user overrides of that culture's number format. An unknown culture
        // name throws CultureNotFoundException.
        CultureInfo culture = new CultureInfo(StringResolver.Resolve(539582181), false);
        XElement minX = box.Element(DefaultNamespace + StringResolver.Resolve(539556952));
        XElement minY = box.Element(DefaultNamespace + StringResolver.Resolve(539554751));
        XElement maxY = box.Element(DefaultNamespace + StringResolver.Resolve(539554726));
        XElement maxX = box.Element(DefaultNamespace + StringResolver.Resolve(539554701));
        if (minY == null || minX == null || maxY == null || maxX == null)
        {
            return null;
        }

        Bounds2 bounds = new Bounds2();
        // NumberStyles.Any accepts signs, thousands separators, exponents and currency symbols as
        // defined by the culture above.
        bounds.SetMinX(double.Parse(minX.Value, NumberStyles.Any, culture));
        bounds.SetMinY(double.Parse(minY.Value, NumberStyles.Any, culture));
        bounds.SetMaxY(double.Parse(maxY.Value, NumberStyles.Any, culture));
        bounds.SetMaxX(double.Parse(maxX.Value, NumberStyles.Any, culture));
        return bounds;
    }

    /// <summary>
    /// Missing or unparseable attributes become 0 rather than failing. Min and max are taken per
    /// axis, so corners (10, 5) and (2, 8) give min (2, 5) and max (10, 8).
    /// </summary>
    private static Bounds2 ParseExtent(XElement extent)
    {
        if (extent == null)
        {
            return null;
        }

        double.TryParse(extent.Attribute(StringResolver.Resolve(539556868))?.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double firstX);
        double.TryParse(extent.Attribute(StringResolver.Resolve(539556985))?.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double firstY);
        double.TryParse(extent.Attribute(StringResolver.Resolve(539556974))?.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double secondX);
        double.TryParse(extent.Attribute(StringResolver.Resolve(539556963))?.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double secondY);

        Bounds2 bounds = new Bounds2();
        bounds.SetMinX(Math.Min(firstX, secondX));
        bounds.SetMinY(Math.Min(firstY, secondY));
        bounds.SetMaxX(Math.Max(firstX, secondX));
        bounds.SetMaxY(Math.Max(firstY, secondY));
        return bounds;
    }

    /// <summary>
    /// A box element present but missing one of its children yields null from ParseBox, and the
    /// extent is then not tried even if it is valid.
    /// </summary>
    private static Bounds2 ParseBounds(XElement box, XElement extent)
    {
        if (box != null)
        {
            return ParseBox(box);
        }
        if (extent != null)
        {
            return ParseExtent(extent);
        }
        return null;
    }
}
