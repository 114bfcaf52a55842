/*
 * Reads catalog XML documents with LINQ to XML and turns them into item lists, layout definitions
 * and link strings. Each public entry point loads a file and stores the root's namespace in the
 * per-thread DefaultNamespace before calling the private helpers. The helpers build element names
 * from that field, so they only resolve names correctly after their caller has set it on the same
 * thread. ReadCatalog and ReadCatalogItems report failure through messageError on
 * BestemtQualabexData. LoadDocument, ResolveDocumentUrl and LoadAllDocuments return StringPair2
 * values, with a link in First or an error text in Second. GetPath, BuildBaseUrl, AppendSection
 * and ParseBounds are shared by several of these paths.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

internal sealed class CatalogXmlReader
{
    /// <summary>
    /// Kept per thread. Every loader overwrites it with the namespace of the root it just opened,
    /// so parallel loads in LoadAllDocuments each see their own document's namespace.
    /// </summary>
    [ThreadStatic]
    public static XNamespace DefaultNamespace = string.Empty;

    /// <summary>
    /// Reads the items and layouts from a catalog XML file.
    /// </summary>
    /// <param name="projectFile">The path of the XML file.</param>
    /// <returns>The items and layouts, or an error message.</returns>
    public static BestemtQualabexData ReadCatalog(string projectFile)
    {
        XElement xmlFile;
        XElement ifcData;

        BestemtQualabexData bestemtQualabexData = new BestemtQualabexData();

        try
        {
            // The whole parse sits inside the try, so any exception becomes messageError instead
            // of propagating. That includes a missing child element reached through a null
            // reference, a root with no descendants at the First() call, and a number that fails
            // to parse. If GetLevels throws, modelObjects has already been assigned when
            // messageError is set.
            xmlFile = XDocument.Load(projectFile).Root;
            if (xmlFile == null)
            {
                bestemtQualabexData.messageError = StringTable.Get(1874180680);
                return bestemtQualabexData;
            }

            DefaultNamespace = xmlFile.Name.Namespace;
            // Child-level names such as titles use the namespace of the first descendant, which
            // can differ from the root's namespace. The structural element names keep using
            // DefaultNamespace.
            XNamespace ns2 = xmlFile.Descendants().First().Name.Namespace;

            ifcData = xmlFile.Element(DefaultNamespace + StringTable.Get(1874180709));

            List<ExportSettings> modelObjects = GetModelObjectsFromIfcData(ifcData, xmlFile, ns2);
            bestemtQualabexData.modelObjects = modelObjects;

            List<LayoutDefinition> levels = GetLevels(ifcData, ns2);
            bestemtQualabexData.levels = levels;
        }
        catch (Exception ex)
        {
            bestemtQualabexData.messageError = ex.Message;
        }

        return bestemtQualabexData;
    }

    /// <summary>
    /// Builds one ExportSettings per matching child of ifcData. Author is the link string from
    /// GetPath, and Format carries the label, the option values and the optional numeric range.
    /// </summary>
    private static List<ExportSettings> GetModelObjectsFromIfcData(XElement ifcData, XElement xmlFile, XNamespace ns2)
    {
        List<XElement> nodes = ifcData.Elements(DefaultNamespace + StringTable.Get(1874170473)).ToList();
        List<ExportSettings> modelObjects = new List<ExportSettings>();
        foreach (XElement node in nodes)
        {
            XElement titleElement = node.Element(ns2 + StringTable.Get(1874180630));
            XElement descriptionElement = node.Element(ns2 + StringTable.Get(1874180697));
            XElement value = node.Element(ns2 + StringTable.Get(1874089057));
            var offset = GetOffsetFromIfcData(ns2, value);
            string path = GetPath(xmlFile, node, ns2);
            string label = node.Element(DefaultNamespace + StringTable.Get(1874180618))?.Value;
            // Each option contributes its child's text, or null when that child is missing, so the
            // list keeps one entry per option element.
            List<string> options = node.Elements(DefaultNamespace + StringTable.Get(1874180669)).ToList()
                .Select(option => option.Element(DefaultNamespace + StringTable.Get(1874180835))?.Value)
                .ToList();
            ExportSettings modelObject = new ExportSettings()
            {
                Title = titleElement?.Value,
                Description = descriptionElement?.Value,
                Author = path
            };
            modelObject.Format = new FilterCriteria()
            {
                Label = label,
                Options = options,
                MinValue = offset?.Min,
                MaxValue = offset?.Max,
                MinOffset = offset?.MinOffset,
                MaxOffset = offset?.MaxOffset
            };
            modelObjects.Add(modelObject);
        }
        return modelObjects;
    }

    /// <summary>
    /// Returns null when the value element is absent. In that case every range field of
    /// FilterCriteria becomes null through the ?. accesses in the caller.
    /// </summary>
    private static (double Min, double Max, double MinOffset, double MaxOffset)? GetOffsetFromIfcData(XNamespace ns2, XElement value)
    {
        if (value == null)
            return null;

        XElement coordinatesElement = value.Element(ns2 + StringTable.Get(1874180645));
        XElement directionsElement = value.Element(ns2 + StringTable.Get(1874180563));
        // Each text must hold at least two numbers separated by single spaces, parsed with the
        // invariant culture. For example, "1.5 2.5" yields Min 1.5 and Max 2.5. A doubled space
        // produces an empty part and double.Parse throws. A missing child element or fewer than
        // two numbers also throws, and ReadCatalog's catch turns that into messageError.
        double[] coords = coordinatesElement.Value.Split(' ').Select(text => double.Parse(text, CultureInfo.InvariantCulture)).ToArray();
        double[] directions = directionsElement.Value.Split(' ').Select(text => double.Parse(text, CultureInfo.InvariantCulture)).ToArray();
        return (coords[0], coords[1], directions[0], directions[1]);
    }

    private static List<LayoutDefinition> GetLevels(XElement ifcData, XNamespace ns2)
    {
        List<XElement> levelNodes = ifcData.Elements(DefaultNamespace + StringTable.Get(1874180835)).ToList();
        List<LayoutDefinition> levels = new List<LayoutDefinition>();
        foreach (XElement level in levelNodes)
        {
            string name = level.Element(ns2 + StringTable.Get(1874180697))?.Value;
            XElement codeElement = level.Element(ns2 + StringTable.Get(1874180545));
            // Keeps only the text after the last ':' or '/'. For example, "a:b/c" gives "c", and a
            // text with neither separator is kept whole.
            string code = codeElement?.Value.Split(new[] { ':', '/' }).Last();
            string description = StringTable.Get(1874180590);
            List<PlacementInfo> placements = new List<PlacementInfo>();
            foreach (XElement placementElement in level.Elements(DefaultNamespace + StringTable.Get(1874180500)))
            {
                string placementName = placementElement.Element(ns2 + StringTable.Get(1874180697))?.Value;
                // TryParse leaves row, column, width and height at 0 when the element is missing
                // or not an integer. Scale, by contrast, uses double.Parse, which throws on a
                // missing element.
                int.TryParse(placementElement.Element(DefaultNamespace + StringTable.Get(1874180483))?.Value, out int row);
                int.TryParse(placementElement.Element(DefaultNamespace + StringTable.Get(1874180531))?.Value, out int column);
                int.TryParse(placementElement.Element(DefaultNamespace + StringTable.Get(1874180514))?.Value, out int width);
                int.TryParse(placementElement.Element(DefaultNamespace + StringTable.Get(1874180432))?.Value, out int height);
                double scale = double.Parse(placementElement.Element(DefaultNamespace + StringTable.Get(1874180477))?.Value, Cultures.Default);
                Vector2 offset = ParseVector(placementElement.Element(DefaultNamespace + StringTable.Get(1874180454)));
                PlacementInfo placement = new PlacementInfo()
                {
                    Name = placementName,
                    Scale = scale,
                    Column = column,
                    Row = row,
                    OffsetX = offset.X,
                    OffsetY = offset.Y,
                    Width = width,
                    Height = height
                };
                placements.Add(placement);
            }

            LayoutDefinition buildingLevel = new LayoutDefinition()
            {
                Name = name,
                Code = StringTable.Get(1874180370) + (code == StringTable.Get(1874180358) ? StringTable.Get(1874180409) : code),
                Description = description,
                Placements = placements
            };
            levels.Add(buildingLevel);
        }
        return levels;
    }

    /// <summary>
    /// Expects at least two numbers separated by single spaces and returns the first as X and the
    /// second as Y. For example, "3 4" gives (3, 4).
    /// </summary>
    private static Vector2 ParseVector(XElement element)
    {
        string[] parts = element.Value.Split(' ');
        double[] values = Array.ConvertAll(parts, text => double.Parse(text, Cultures.Default));
        return new Vector2(values[0], values[1]);
    }

    /// <summary>
    /// useSections takes priority over useItems. When both flags are false the result is null, not
    /// a StringPair2 carrying an error.
    /// </summary>
    public static StringPair2 LoadDocument(string fileName, string itemName, bool useSections, bool useItems)
    {
        if (useSections)
            return LoadFromSections(fileName, itemName);

        if (!useItems)
            return null;

        return LoadByItemName(fileName, itemName);
    }

    public static Dictionary<string, StringPair2> LoadAllDocuments(List<ExportOptions3> requests)
    {
        Dictionary<string, StringPair2> results = new Dictionary<string, StringPair2>();
        // Runs up to ten loads at once. Each load sets DefaultNamespace only on its own thread.
        ParallelOptions parallelOptions = new ParallelOptions() { MaxDegreeOfParallelism = 10 };
        Parallel.ForEach(requests, parallelOptions, request =>
        {
            // The request's Name is passed as the file name and its Path as the item name. Path is
            // also the key of the result.
            StringPair2 result = LoadDocument(request.Name, request.Path, request.IsEnabled, request.IsDefault);
            // The lock serializes access to the shared Dictionary, which has no thread safety of
            // its own. When two requests share a Path, only the one whose load finishes first is
            // kept.
            lock (requests)
            {
                if (!results.ContainsKey(request.Path))
                    results.Add(request.Path, result);
            }
        });
        return results;
    }

    /// <summary>
    /// Uses the same branch selection as LoadDocument but returns only the link. Any error text in
    /// Second is dropped, so both a failure and an absent link come back as null.
    /// </summary>
    public static string ResolveDocumentUrl(string fileName, string itemName, bool useSections, bool useItems)
    {
        if (useSections)
            return LoadFromSections(fileName, itemName)?.First;

        if (!useItems)
            return null;

        return LoadByItemName(fileName, itemName)?.First;
    }

    /// <summary>
    /// Fills Second only on failure and First only on success. The link is the base URL, then an
    /// optional section value, then a separator and the item name.
    /// </summary>
    private static StringPair2 LoadFromSections(string fileName, string itemName)
    {
        StringPair2 result = new StringPair2();
        XDocument document;
        try
        {
            document = XDocument.Load(fileName);
        }
        catch (Exception ex)
        {
            result.Second = StringTable.Get(1874180398) + ex.Message;
            return result;
        }

        XElement root = document?.Root;
        if (root == null)
        {
            result.Second = StringTable.Get(1874180680);
            return result;
        }

        DefaultNamespace = root.Name.Namespace;
        XElement sections = root.Element(DefaultNamespace + StringTable.Get(1874180312));
        if (sections == null)
        {
            result.Second = StringTable.Get(1874180295);
            return result;
        }

        // An error message in Second from BuildBaseUrl is copied into result, and no link is built.
        StringPair2 baseUrl = BuildBaseUrl(root, sections, fileName);
        if (baseUrl.First == null)
        {
            result.Second = baseUrl.Second;
            return result;
        }

        XElement section = sections.Element(DefaultNamespace + StringTable.Get(1874170473));
        // A section whose values match neither pattern in AppendSection leaves the base URL
        // unchanged.
        if (section != null)
            AppendSection(section, ref baseUrl);
        result.First = baseUrl.First + StringTable.Get(1874180254) + itemName;
        return result;
    }

    /// <summary>
    /// Finds the first item element whose named child text equals itemName. When none matches, Find
    /// returns null, GetPath returns null for it, and the not-found message goes into Second.
    /// </summary>
    private static StringPair2 LoadByItemName(string fileName, string itemName)
    {
        StringPair2 result = new StringPair2();
        XDocument document;
        try
        {
            document = XDocument.Load(fileName);
        }
        catch (Exception ex)
        {
            result.Second = StringTable.Get(1874180398) + ex.Message;
            return result;
        }

        XElement root = document?.Root;
        if (root == null)
        {
            result.Second = StringTable.Get(1874180680);
            return result;
        }

        DefaultNamespace = root.Name.Namespace;
        XNamespace ns2 = root.Descendants().First().Name.Namespace;
        XElement ifcData = root.Element(DefaultNamespace + StringTable.Get(1874180709));
        if (ifcData == null)
        {
            result.Second = StringTable.Get(1874180239);
            return result;
        }

        XElement node = ifcData.Elements(DefaultNamespace + StringTable.Get(1874170473)).ToList()
            .Find(element => element.Element(ns2 + StringTable.Get(1874180697))?.Value == itemName);
        result.First = GetPath(root, node, ns2);
        if (string.IsNullOrEmpty(result.First))
            result.Second = StringTable.Get(1874180273);

        return result;
    }

    /// <summary>
    /// Returns null when either element is null, which is how LoadByItemName reports an unknown
    /// item.
    /// </summary>
    private static string GetPath(XElement xmlFile, XElement idData, XNamespace ns2)
    {
        if (xmlFile == null || idData == null)
            return null;

        // When the item carries a template attribute, its two placeholder tokens are replaced with
        // the item's name. Because string.Replace removes occurrences when the new value is null,
        // a missing name deletes the placeholders.
        string path = idData.Element(DefaultNamespace + StringTable.Get(1874180221))?.Attribute(StringTable.Get(1874180203))?.Value;
        XElement nameContainer = idData.Element(DefaultNamespace + StringTable.Get(1874180124));
        string urlName = nameContainer?.Element(ns2 + StringTable.Get(1874180697))?.Value;
        if (path != null)
        {
            path = path.Replace(StringTable.Get(1874180112), urlName);
            path = path.Replace(StringTable.Get(1874180098), urlName);
        }
        else
        {
            List<XElement> docFiles = xmlFile.Descendants(ns2 + StringTable.Get(1874180148)).ToList();
            if (!docFiles.Any())
                return null;

            // With no document-file entry whose first attribute has the expected value, there is no
            // link and null is returned, as for an empty list.
            XElement docFile = docFiles.FirstOrDefault(element => element.FirstAttribute?.Value == StringTable.Get(1874180751));
            if (docFile == null)
                return null;

            // The link is the first attribute of that entry's first matching descendant, then a
            // separator, then the item name or a fixed fallback when the name is missing. First()
            // throws if the entry has no such descendant.
            path = docFile.Descendants(ns2 + StringTable.Get(1874180132)).First().FirstAttribute.Value
                   + StringTable.Get(1874180058) + (urlName ?? StringTable.Get(1874170280));
        }

        XElement replacement = idData.Element(DefaultNamespace + StringTable.Get(1874180044));
        string replacementId = replacement?.Element(ns2 + StringTable.Get(1874180697))?.Value;
        string replacementValue = replacement?.Element(DefaultNamespace + StringTable.Get(1874168238))?.Value;
        // A token made of a fixed prefix, the replacement's id and a fixed suffix is replaced by
        // the replacement value. If that value is null, the token is removed.
        if (replacement != null)
            path = path.Replace(StringTable.Get(1874176094) + replacementId + StringTable.Get(1874176086), replacementValue);

        return path;
    }

    /// <summary>
    /// Unlike ReadCatalog, this builds items from the sections branch. Every item link shares one
    /// base URL extended by the section value, and every item gets the section's extent as a
    /// fallback.
    /// </summary>
    public static BestemtQualabexData ReadCatalogItems(string projectFile)
    {
        BestemtQualabexData bestemtQualabexData = new BestemtQualabexData();

        try
        {
            XElement xmlFile = XDocument.Load(projectFile).Root;
            if (xmlFile == null)
            {
                bestemtQualabexData.messageError = StringTable.Get(1874180680);
                return bestemtQualabexData;
            }

            DefaultNamespace = xmlFile.Name.Namespace;
            XElement sections = xmlFile.Element(DefaultNamespace + StringTable.Get(1874180312));
            StringPair2 baseUrl = sections != null ? BuildBaseUrl(xmlFile, sections, projectFile) : null;
            // A missing sections element and a blank base URL produce the same message. The error
            // text that BuildBaseUrl put in Second is not reported here.
            if (sections == null || string.IsNullOrWhiteSpace(baseUrl?.First))
            {
                bestemtQualabexData.messageError = StringTable.Get(1874180092);
                return bestemtQualabexData;
            }

            XElement section = sections.Element(DefaultNamespace + StringTable.Get(1874170473));
            // The appended section value also becomes the camera name of every item. It stays null
            // when nothing matched, in which case the base URL is unchanged.
            string category = AppendSection(section, ref baseUrl);
            XElement boundsElement = section?.Element(DefaultNamespace + StringTable.Get(1874179989));
            XElement extentElement = section?.Element(DefaultNamespace + StringTable.Get(1874180022));
            QuadValues extent = ParseBounds(boundsElement, extentElement);
            bestemtQualabexData.modelObjects = CollectItems(section, baseUrl.First, category, extent);
        }
        catch (Exception ex)
        {
            bestemtQualabexData.messageError = ex.Message;
        }

        return bestemtQualabexData;
    }

    /// <summary>
    /// Fills First with the built link, or only Second when the source element is missing or
    /// fileName is null.
    /// </summary>
    private static StringPair2 BuildBaseUrl(XElement xmlFile, XElement sections, string fileName)
    {
        XNamespace linkNamespace = StringTable.Get(1874179934);
        StringPair2 result = new StringPair2();
        XElement source = sections.Element(DefaultNamespace + StringTable.Get(1874179963))?.Element(DefaultNamespace + StringTable.Get(1874179949));
        if (source == null || fileName == null)
        {
            result.Second = StringTable.Get(1874179936);
            return result;
        }

        string url = source.Element(DefaultNamespace + StringTable.Get(1874179899))
            ?.Element(DefaultNamespace + StringTable.Get(1874179885))
            ?.Element(DefaultNamespace + StringTable.Get(1874180132))
            ?.Element(DefaultNamespace + StringTable.Get(1874179874))
            ?.Attribute(linkNamespace + StringTable.Get(1874170291))?.Value;
        if (string.IsNullOrWhiteSpace(url))
            url = fileName.Replace(StringTable.Get(1874179789), StringTable.Get(1874179949));

        // Unless the URL already ends with a fixed string, a query separator is appended. The
        // separator is '&' when the last '/' segment already contains '?', otherwise '?'. For
        // example, "h/p?a=1" gets '&' and "h/p" gets '?'.
        if (!url.EndsWith(StringTable.Get(1874179831)))
            url += ((url.Split('/').LastOrDefault() ?? string.Empty).Contains('?') ? '&' : '?').ToString();

        string prefix = url;
        string parameterName = StringTable.Get(1874179823);
        // Uses the text of the first descendant that starts with a fixed prefix. When there is
        // none, the null value adds nothing, and the parameter name stays without a value.
        string parameterValue = source.Descendants(DefaultNamespace + StringTable.Get(1874180618))
            .FirstOrDefault(element => element.Value.StartsWith(StringTable.Get(1874180737)))?.Value;
        url = prefix + parameterName + parameterValue;
        url += StringTable.Get(1874179809);
        // A missing root attribute likewise adds nothing after its key.
        url = url + StringTable.Get(1874179767) + xmlFile.Attribute(StringTable.Get(1874100854))?.Value;
        result.First = url;
        return result;
    }

    /// <summary>
    /// Appends to url.First in place and returns the value used. Primary values are tried before
    /// secondary ones, and each kind is joined with its own separator. A null section throws at
    /// Descendants.
    /// </summary>
    private static string AppendSection(XElement section, ref StringPair2 url)
    {
        List<XElement> primaryValues = section.Descendants(DefaultNamespace + StringTable.Get(1874179751)).ToList();
        List<XElement> secondaryValues = section.Descendants(DefaultNamespace + StringTable.Get(1874179677)).ToList();
        if (primaryValues.Any())
        {
            string value = FindValue(primaryValues);
            if (value != null)
            {
                url.First = url.First + StringTable.Get(1874179667) + value;
                return value;
            }
        }

        if (secondaryValues.Any())
        {
            string value = FindValue(secondaryValues);
            if (value != null)
            {
                url.First = url.First + StringTable.Get(1874179655) + value;
                return value;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns true only when the root has the data element and that element has at least one child
    /// of the level name that GetLevels reads. Any load or parse failure gives false.
    /// </summary>
    public static bool HasSections(string projectFile)
    {
        try
        {
            XElement xmlFile = XDocument.Load(projectFile).Root;
            if (xmlFile == null)
                return false;

            DefaultNamespace = xmlFile.Name.Namespace;
            XElement ifcData = xmlFile.Element(DefaultNamespace + StringTable.Get(1874180709));
            if (ifcData == null)
                return false;

            if (ifcData.Elements(DefaultNamespace + StringTable.Get(1874180835)).Any())
                return true;
        }
        catch (Exception)
        {
            return false;
        }

        return false;
    }

    /// <summary>
    /// An exact match takes precedence over a prefix match, even when the prefix match comes
    /// earlier in the list. In each case the first hit in document order wins, and null means
    /// neither matched.
    /// </summary>
    private static string FindValue(List<XElement> elements)
    {
        string value = elements.FirstOrDefault(element => element.Value == StringTable.Get(1874180788))?.Value;
        if (value == null)
        {
            XElement match = elements.FirstOrDefault(element => element.Value.StartsWith(StringTable.Get(1874180772)));
            if (match == null)
                return null;

            value = match.Value;
        }
        return value;
    }

    private static List<ExportSettings> CollectItems(XElement section, string productId, string category, QuadValues extent)
    {
        List<XElement> children = section.Elements(DefaultNamespace + StringTable.Get(1874170473)).ToList();
        List<ExportSettings> items = new List<ExportSettings>();
        // Starts from the section's top-level item elements, passes a function that yields an
        // element's nested item elements, and adds the created item for each element the walk
        // visits.
        TreeUtil.WalkTree<XElement>(
            children,
            element => element.Elements(DefaultNamespace + StringTable.Get(1874170473)).ToList(),
            element => items.Add(CreateItem(element, productId, category, extent)),
            true);
        // CreateItem returns null when it finds no extent, so those elements are dropped here.
        return items.Where(item => item != null).ToList();
    }

    private static ExportSettings CreateItem(XElement element, string productId, string category, QuadValues defaultExtent)
    {
        string itemId = element.Element(DefaultNamespace + StringTable.Get(1874119959))?.Value;
        string title = element.Element(DefaultNamespace + StringTable.Get(1874180630))?.Value;

        ExportSettings item = new ExportSettings();
        item.Title = title;
        item.Description = itemId;
        // The link is the base URL from BuildBaseUrl, then a separator, then the item id. A
        // missing id adds nothing.
        item.Author = productId + StringTable.Get(1874180254) + itemId;

        // Bounds are searched among all descendants, while the extent is read only from a direct
        // child. When the item has neither, the section's extent from ReadCatalogItems applies.
        XElement boundsElement = element.Descendants(DefaultNamespace + StringTable.Get(1874179989)).FirstOrDefault();
        XElement extentElement = element.Element(DefaultNamespace + StringTable.Get(1874180022));
        QuadValues extent = ParseBounds(boundsElement, extentElement) ?? defaultExtent;
        if (extent == null)
            return null;

        // A missing or invalid value leaves MaxZ at 0. Like the attribute parses around it, this
        // parse uses the invariant culture.
        double.TryParse(element.Element(DefaultNamespace + StringTable.Get(1874179707))?.Value, NumberStyles.Float | NumberStyles.AllowThousands, Cultures.Default, out double maxZ);
        // The quad slots map as A to X, B to Y, C to Scale and D to Z. With attribute corners (10,
        // 5) and (2, 8), ParseBoundsFromAttributes sets A=2, B=10, C=8 and D=5, so the camera has
        // X=2, Y=10, Scale=8 and Z=5.
        CameraSettings camera = new CameraSettings()
        {
            Name = category,
            X = extent.GetValueA(),
            Y = extent.GetValueB(),
            Scale = extent.GetValueC(),
            Z = extent.GetValueD(),
            MaxZ = maxZ
        };

        XElement limits = element.Element(DefaultNamespace + StringTable.Get(1874089057));
        if (limits != null)
        {
            // These use double.Parse, so a limits element missing any of the four attributes
            // throws. The exception ends in ReadCatalogItems' messageError and no items are
            // returned.
            camera.MinX = double.Parse(limits.Attribute(StringTable.Get(1874179681))?.Value, Cultures.Default);
            camera.MinY = double.Parse(limits.Attribute(StringTable.Get(1874179606))?.Value, Cultures.Default);
            camera.MaxX = double.Parse(limits.Attribute(StringTable.Get(1874179595))?.Value, Cultures.Default);
            camera.MaxY = double.Parse(limits.Attribute(StringTable.Get(1874179584))?.Value, Cultures.Default);
        }

        item.Layout = camera;
        return item;
    }

    /// <summary>
    /// Requires all four child elements and returns null if any is missing. Values are stored as
    /// written, with no min/max reordering, so a left value larger than the right one stays that
    /// way.
    /// </summary>
    private static QuadValues ParseBoundsFromChildren(XContainer container)
    {
        if (container == null)
            return null;

        CultureInfo culture = new CultureInfo(StringTable.Get(1874080049), false);
        XElement left = container.Element(DefaultNamespace + StringTable.Get(1874179637));
        XElement right = container.Element(DefaultNamespace + StringTable.Get(1874179548));
        XElement bottom = container.Element(DefaultNamespace + StringTable.Get(1874179523));
        XElement top = container.Element(DefaultNamespace + StringTable.Get(1874179562));
        if (right == null || left == null || bottom == null || top == null)
            return null;

        QuadValues bounds = new QuadValues();
        // NumberStyles.Any also accepts thousands separators, currency symbols and parentheses in
        // the culture named above. Text that still does not parse throws.
        bounds.SetValueA(double.Parse(left.Value, NumberStyles.Any, culture));
        bounds.SetValueB(double.Parse(right.Value, NumberStyles.Any, culture));
        bounds.SetValueD(double.Parse(bottom.Value, NumberStyles.Any, culture));
        bounds.SetValueC(double.Parse(top.Value, NumberStyles.Any, culture));
        return bounds;
    }

    private static QuadValues ParseBoundsFromAttributes(XElement element)
    {
        if (element == null)
            return null;

        // TryParse leaves any missing or unparsable coordinate at 0.
        double.TryParse(element.Attribute(StringTable.Get(1874179681))?.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double x1);
        double.TryParse(element.Attribute(StringTable.Get(1874179606))?.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double y1);
        double.TryParse(element.Attribute(StringTable.Get(1874179595))?.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double x2);
        double.TryParse(element.Attribute(StringTable.Get(1874179584))?.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double y2);

        QuadValues bounds = new QuadValues();
        // Sorting each axis makes swapped corners give the same result. For example, x1=10 and
        // x2=2 give A=2 and B=10.
        bounds.SetValueA(Math.Min(x1, x2));
        bounds.SetValueB(Math.Max(x1, x2));
        bounds.SetValueC(Math.Max(y1, y2));
        bounds.SetValueD(Math.Min(y1, y2));
        return bounds;
    }

    /// <summary>
    /// A bounds element takes priority. If it is present but incomplete, the result is null with no
    /// fallback to the extent attributes.
    /// </summary>
    private static QuadValues ParseBounds(XElement boundsElement, XElement extentElement)
    {
        if (boundsElement != null)
            return ParseBoundsFromChildren(boundsElement);

        if (extentElement == null)
            return null;

        return ParseBoundsFromAttributes(extentElement);
    }
}
