/*
 * Reads XML feed files with LINQ to XML and turns them into mapping bundles, lookup strings or a
 * yes/no validity answer. Each public entry point loads its document, stores the root namespace in
 * the per-thread CurrentNamespace, and then hands elements to private readers that build element
 * names from it. Some readers also take a second namespace, read from the root's first descendant.
 * ParseFeed and ParseLinked read two different layouts, ResolveLookup and ResolveValue choose
 * between a source-address path and a titled-template path, and ProcessInParallel runs lookups for
 * many connections at once. Most failures come back as text in Source or Value rather than as
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

/// <summary>
/// Every member is static and the only state is CurrentNamespace, so a private reader gives correct
/// names only after an entry point on the same thread has set it.
/// </summary>
internal sealed class FeedReader
{
    /// <summary>
    /// Every public entry point overwrites this with the root namespace of the document it loads.
    /// The private readers build element names from it, so it must be set before they run. Because
    /// is kept per thread, loads that run at the same time in ProcessInParallel each see only the
    /// namespace of their own document.
    /// </summary>
    [ThreadStatic]
    public static XNamespace CurrentNamespace = string.Empty;

    /// <summary>
    /// Loads the layout whose container holds mapping items and export elements. Any exception,
    /// including those thrown deep in the readers, is caught and its message is stored in Source,
    /// so callers check Source instead of catching. Mappings is assigned before ReadExports runs. A
    /// failure while reading exports therefore leaves Mappings filled and Rules null, with the
    /// message in Source.
    /// </summary>
    public static MappingBundle ParseFeed(string path)
    {
        MappingBundle bundle = new MappingBundle();
        MappingBundle result;
        try
        {
            XElement root = XDocument.Load(path).Root;
            if (root == null)
            {
                bundle.Source = StringTable.qlt(-1170408264);
                return bundle;
            }
            CurrentNamespace = root.Name.Namespace;
            // The inner namespace comes from the first descendant in document order. On a root
            // with no child elements, First throws, and the catch below puts that message in
            // Source.
            XNamespace innerNamespace = root.Descendants().First<XElement>().Name.Namespace;
            // If this container is absent, container is null and the first reader fails on it; the
            // catch turns that into a Source message.
            XElement container = root.Element(CurrentNamespace + StringTable.qlt(-1170408299));
            List<MappingEntry2> mappings = ReadMappings(container, root, innerNamespace);
            bundle.Mappings = mappings;
            List<ExportInfo> rules = ReadExports(container, innerNamespace);
            bundle.Rules = rules;
            result = bundle;
        }
        catch (Exception ex)
        {
            bundle.Source = ex.Message;
            result = bundle;
        }
        return result;
    }

    /// <summary>
    /// Builds one MappingEntry2 for each mapping item directly under the container. The key, label
    /// and box children are looked up in the inner namespace, while the description and child lists
    /// use CurrentNamespace, so documents must keep that split. Absent optional elements become
    /// null fields, not errors.
    /// </summary>
    private static List<MappingEntry2> ReadMappings(XElement container, XElement root, XNamespace innerNamespace)
    {
        List<XElement> list = container.Elements(CurrentNamespace + StringTable.qlt(-1170418535)).ToList<XElement>();
        List<MappingEntry2> result = new List<MappingEntry2>();
        foreach (XElement item in list)
        {
            XElement keyElement = item.Element(innerNamespace + StringTable.qlt(-1170408218));
            XElement labelElement = item.Element(innerNamespace + StringTable.qlt(-1170408279));
            XElement boxElement = item.Element(innerNamespace + StringTable.qlt(-1170402671));
            (double minx, double miny, double maxx, double maxy)? box = ReadBox(innerNamespace, boxElement);
            string text = ResolveTemplate(root, item, innerNamespace);
            XElement descriptionElement = item.Element(CurrentNamespace + StringTable.qlt(-1170408198));
            string description = descriptionElement?.Value;
            // Each matching child contributes the value of its nested element, or null when that
            // element is absent, so dei keeps one slot per child and may hold nulls.
            List<string> children = item.Elements(CurrentNamespace + StringTable.qlt(-1170408243)).ToList<XElement>()
                .Select(child => child.Element(CurrentNamespace + StringTable.qlt(-1170408429))?.Value)
                .ToList<string>();
            MappingEntry2 entry = new MappingEntry2
            {
                Key = keyElement?.Value,
                Label = labelElement?.Value,
                Value = text
            };
            // The four box coordinates are all null together when the item has no box element.
            entry.Options = new ItemDetails
            {
                deh = description,
                dei = children,
                dej = box?.minx,
                dek = box?.miny,
                del = box?.maxx,
                dem = box?.maxy
            };
            result.Add(entry);
        }
        return result;
    }

    /// <summary>
    /// Returns box corners from two space-separated number lists, using only the first two numbers
    /// of each. For example, lower text "10.5 20" and upper text "30 40.25" give (10.5, 20, 30,
    /// 40.25). A missing box yields null. A box that lacks either child, holds fewer than two
    /// numbers or has a token that is not an invariant-culture number throws instead.
    /// </summary>
    private static (double minx, double miny, double maxx, double maxy)? ReadBox(XNamespace innerNamespace, XElement box)
    {
        if (box == null)
        {
            return null;
        }
        XElement lowerElement = box.Element(innerNamespace + StringTable.qlt(-1170408235));
        XElement upperElement = box.Element(innerNamespace + StringTable.qlt(-1170407645));
        double[] lower = lowerElement.Value.Split(new char[]
        {
            ' '
        }).Select(value => double.Parse(value, CultureInfo.InvariantCulture)).ToArray<double>();
        double[] upper = upperElement.Value.Split(new char[]
        {
            ' '
        }).Select(value => double.Parse(value, CultureInfo.InvariantCulture)).ToArray<double>();
        return (lower[0], lower[1], upper[0], upper[1]);
    }

    /// <summary>
    /// Builds one ExportInfo for each export element under the container, each with a MappingEntry
    /// list from its nested children. The integer fields use TryParse, so a missing or non-numeric
    /// row, column, width or height becomes 0. The scale and the point use Parse and throw on
    /// missing or malformed text, which ParseFeed reports in Source.
    /// </summary>
    private static List<ExportInfo> ReadExports(XElement container, XNamespace innerNamespace)
    {
        List<XElement> list = container.Elements(CurrentNamespace + StringTable.qlt(-1170408429)).ToList<XElement>();
        List<ExportInfo> result = new List<ExportInfo>();
        foreach (XElement element in list)
        {
            string key = element.Element(innerNamespace + StringTable.qlt(-1170408279))?.Value;
            XElement typeElement = element.Element(innerNamespace + StringTable.qlt(-1170407631));
            // Keeps only the part after the last ':' or '/', so "a:b/c" gives "c". With no type
            // element, typeName is null.
            string typeName = typeElement?.Value.Split(new char[]
            {
                ':',
                '/'
            }).Last<string>();
            string fallback = StringTable.qlt(-1170407650);
            List<MappingEntry> entries = new List<MappingEntry>();
            foreach (XElement child in element.Elements(CurrentNamespace + StringTable.qlt(-1170407580)))
            {
                string text = child.Element(innerNamespace + StringTable.qlt(-1170408279))?.Value;
                int num;
                int.TryParse(child.Element(CurrentNamespace + StringTable.qlt(-1170407565))?.Value, out num);
                int num2;
                int.TryParse(child.Element(CurrentNamespace + StringTable.qlt(-1170407613))?.Value, out num2);
                int num3;
                int.TryParse(child.Element(CurrentNamespace + StringTable.qlt(-1170407598))?.Value, out num3);
                int num4;
                int.TryParse(child.Element(CurrentNamespace + StringTable.qlt(-1170407520))?.Value, out num4);
                double num5 = double.Parse(child.Element(CurrentNamespace + StringTable.qlt(-1170407539))?.Value, Formats.eqt);
                Point2D3 point = ParsePoint(child.Element(CurrentNamespace + StringTable.qlt(-1170407530)));
                MappingEntry entry = new MappingEntry
                {
                    map = text,
                    Scale = num5,
                    Column = num2,
                    Row = num,
                    OffsetX = point.X,
                    OffsetY = point.Y,
                    Width = num3,
                    Height = num4
                };
                entries.Add(entry);
            }
            ExportInfo export = new ExportInfo
            {
                iit = key,
                iiu = StringTable.qlt(-1170407454) + (typeName == StringTable.qlt(-1170407434) ? StringTable.qlt(-1170407479) : typeName),
                iiv = fallback,
                iiw = entries
            };
            result.Add(export);
        }
        return result;
    }

    /// <summary>
    /// Reads the first two space-separated numbers as X and Y with the Formats.eqt provider. Extra
    /// numbers are ignored. Fewer than two numbers, or a null element, throws.
    /// </summary>
    private static Point2D3 ParsePoint(XElement element)
    {
        string[] array = element.Value.Split(new char[]
        {
            ' '
        });
        double[] values = Array.ConvertAll<string, double>(array, value => double.Parse(value, Formats.eqt));
        return new Point2D3(values[0], values[1]);
    }

    /// <summary>
    /// readSource takes precedence over readLinked. With neither flag set, the result is null
    /// rather than a pair carrying an error message. The chosen reader loads the file at path
    /// itself.
    /// </summary>
    public static NameValuePair ResolveLookup(string path, string suffix, bool readSource, bool readLinked)
    {
        if (readSource)
        {
            return ReadSource(path, suffix);
        }
        if (!readLinked)
        {
            return null;
        }
        return ReadTitled(path, suffix);
    }

    /// <summary>
    /// Runs ResolveLookup for every item, at most ten at a time. It passes Host as the path,
    /// UserName as the suffix or title, UseSsl as readSource and IsTrusted as readLinked. Results
    /// are keyed by UserName, and the lock on the items list guards the shared dictionary. For
    /// duplicate user names, the ContainsKey check keeps the value of whichever task reached the
    /// lock first. A null from ResolveLookup is stored as it is.
    /// </summary>
    public static Dictionary<string, NameValuePair> ProcessInParallel(List<ConnectionInfo> items)
    {
        Dictionary<string, NameValuePair> results = new Dictionary<string, NameValuePair>();
        ParallelOptions parallelOptions = new ParallelOptions
        {
            MaxDegreeOfParallelism = 10
        };
        Parallel.ForEach<ConnectionInfo>(items, parallelOptions, item =>
        {
            NameValuePair value = ResolveLookup(item.Host, item.UserName, item.UseSsl, item.IsTrusted);
            lock (items)
            {
                if (!results.ContainsKey(item.UserName))
                {
                    results.Add(item.UserName, value);
                }
            }
        });
        return results;
    }

    /// <summary>
    /// Makes the same choice as ResolveLookup but returns only Name. The readers leave Name null on
    /// failure and put the message in Value, so a failure comes back here as null with its message
    /// dropped. The titled path can also return an empty string.
    /// </summary>
    public static string ResolveValue(string path, string suffix, bool readSource, bool readLinked)
    {
        if (readSource)
        {
            NameValuePair pair = ReadSource(path, suffix);
            if (pair == null)
            {
                return null;
            }
            return pair.Name;
        }
        if (!readLinked)
        {
            return null;
        }
        return ReadTitled(path, suffix)?.Name;
    }

    /// <summary>
    /// Builds a lookup string from the document's source element: the address from BuildAddress,
    /// extended by ApplyVendor when the source has a content child, then a separator and the
    /// suffix. Each failure stops early with Name null and a message in Value. This covers load
    /// errors, a missing root, a missing source element and an address BuildAddress could not
    /// build.
    /// </summary>
    private static NameValuePair ReadSource(string path, string suffix)
    {
        NameValuePair result = new NameValuePair();
        XDocument xdocument;
        try
        {
            xdocument = XDocument.Load(path);
        }
        catch (Exception ex)
        {
            result.Value = StringTable.qlt(-1170407458) + ex.Message;
            return result;
        }
        XElement root = xdocument?.Root;
        if (root == null)
        {
            result.Value = StringTable.qlt(-1170408264);
            return result;
        }
        CurrentNamespace = root.Name.Namespace;
        XElement source = root.Element(CurrentNamespace + StringTable.qlt(-1170407896));
        if (source == null)
        {
            result.Value = StringTable.qlt(-1170407881);
            return result;
        }
        // BuildAddress signals failure by leaving Name null and putting its message in Value,
        // which is copied over here.
        NameValuePair address = BuildAddress(root, source, path);
        if (address.Name == null)
        {
            result.Value = address.Value;
            return result;
        }
        XElement content = source.Element(CurrentNamespace + StringTable.qlt(-1170418535));
        if (content != null)
        {
            // ApplyVendor may append a separator and a vendor value to address.Name through the
            // shared object; without a match the name is unchanged.
            ApplyVendor(content, ref address);
        }
        // Only the address Name is used here.
        result.Name = address.Name + StringTable.qlt(-1170407826) + suffix;
        return result;
    }

    /// <summary>
    /// Finds the first mapping item in the container whose label, read in the first-descendant
    /// namespace, equals title, and resolves its template into Name. With no matching item, match
    /// is null and ResolveTemplate returns null. That case and an empty template both end with the
    /// not-found message in Value.
    /// </summary>
    private static NameValuePair ReadTitled(string path, string title)
    {
        NameValuePair result = new NameValuePair();
        XDocument xdocument;
        try
        {
            xdocument = XDocument.Load(path);
        }
        catch (Exception ex)
        {
            result.Value = StringTable.qlt(-1170407458) + ex.Message;
            return result;
        }
        XElement root = xdocument?.Root;
        if (root == null)
        {
            result.Value = StringTable.qlt(-1170408264);
            return result;
        }
        CurrentNamespace = root.Name.Namespace;
        XNamespace titleNamespace = root.Descendants().First<XElement>().Name.Namespace;
        XElement container = root.Element(CurrentNamespace + StringTable.qlt(-1170408299));
        if (container == null)
        {
            result.Value = StringTable.qlt(-1170407809);
            return result;
        }
        XElement match = container.Elements(CurrentNamespace + StringTable.qlt(-1170418535)).ToList<XElement>()
            .Find(element => element.Element(titleNamespace + StringTable.qlt(-1170408279))?.Value == title);
        result.Name = ResolveTemplate(root, match, titleNamespace);
        if (string.IsNullOrEmpty(result.Name))
        {
            result.Value = StringTable.qlt(-1170407871);
        }
        return result;
    }

    /// <summary>
    /// Produces an item's text in one of two ways. If the item carries a template attribute, two
    /// placeholder tokens in it are both replaced by the item's label; a null label simply removes
    /// them, because string.Replace treats a null replacement as empty. Otherwise the text is built
    /// from a matching element elsewhere in the document, a separator and the label or a default.
    /// In either case an optional replacement child then swaps one delimited placeholder for its
    /// value.
    /// </summary>
    private static string ResolveTemplate(XElement root, XElement item, XNamespace innerNamespace)
    {
        if (root == null || item == null)
        {
            return null;
        }
        string text = item.Element(CurrentNamespace + StringTable.qlt(-1170407795))?.Attribute(StringTable.qlt(-1170407781))?.Value;
        XElement labelContainer = item.Element(CurrentNamespace + StringTable.qlt(-1170407700));
        string label = labelContainer?.Element(innerNamespace + StringTable.qlt(-1170408279))?.Value;
        if (text != null)
        {
            text = text.Replace(StringTable.qlt(-1170407712), label);
            text = text.Replace(StringTable.qlt(-1170407694), label);
        }
        else
        {
            // The search covers the whole document, not just the item. Every item without a
            // template attribute therefore gets the same base text, and only the label part
            // differs.
            List<XElement> list = root.Descendants(innerNamespace + StringTable.qlt(-1170407740)).ToList<XElement>();
            if (!list.Any<XElement>())
            {
                return null;
            }
            // This uses the first element whose first attribute matches. When none matches, there
            // is no link and null is returned, as for an empty list.
            XElement match = list.FirstOrDefault(element => element.FirstAttribute?.Value == StringTable.qlt(-1170408321));
            if (match == null)
            {
                return null;
            }
            // The base is the first attribute of the match's first matching descendant. If the
            // match has no such descendant, First throws and the exception leaves this method.
            text = match.Descendants(innerNamespace + StringTable.qlt(-1170407724)).First<XElement>().FirstAttribute.Value
                + StringTable.qlt(-1170411222) + (label ?? StringTable.qlt(-1170417832));
        }
        // The placeholder name is wrapped in two fixed delimiters before replacing. If the
        // replacement child has no name, the two delimiters alone form the token. A missing
        // replacement value removes the token.
        XElement replacement = item.Element(CurrentNamespace + StringTable.qlt(-1170411204));
        string placeholder = replacement?.Element(innerNamespace + StringTable.qlt(-1170408279))?.Value;
        string replacementValue = replacement?.Element(CurrentNamespace + StringTable.qlt(-1170419874))?.Value;
        if (replacement != null)
        {
            text = text.Replace(StringTable.qlt(-1170411858) + placeholder + StringTable.qlt(-1170411866), replacementValue);
        }
        return text;
    }

    /// <summary>
    /// Loads the layout whose source element describes a service and content, and turns every
    /// nested content item into a MappingEntry2 with measurements. A non-blank address from
    /// BuildAddress is required; otherwise Source gets a fixed message and there are no mappings.
    /// Bounds read from the content element serve as the fallback for items that have none of their
    /// own. The vendor value from ApplyVendor is copied into each entry.
    /// </summary>
    public static MappingBundle ParseLinked(string path)
    {
        MappingBundle bundle = new MappingBundle();
        MappingBundle result;
        try
        {
            XElement root = XDocument.Load(path).Root;
            if (root == null)
            {
                bundle.Source = StringTable.qlt(-1170408264);
                return bundle;
            }
            CurrentNamespace = root.Name.Namespace;
            XElement source = root.Element(CurrentNamespace + StringTable.qlt(-1170407896));
            // BuildAddress runs only when source exists, and the check below covers both a missing
            // source and a null or blank Name.
            NameValuePair address = source != null ? BuildAddress(root, source, path) : null;
            if (source == null || string.IsNullOrWhiteSpace(address != null ? address.Name : null))
            {
                bundle.Source = StringTable.qlt(-1170411252);
                return bundle;
            }
            XElement content = source.Element(CurrentNamespace + StringTable.qlt(-1170418535));
            // ApplyVendor also appends the vendor text to address.Name, so the code passed to
            // CollectEntries already contains it.
            string vendor = ApplyVendor(content, ref address);
            XElement boundsElement = content?.Element(CurrentNamespace + StringTable.qlt(-1170411163));
            XElement cornersElement = content?.Element(CurrentNamespace + StringTable.qlt(-1170411194));
            Bounds bounds = ReadBounds(boundsElement, cornersElement);
            List<MappingEntry2> mappings = CollectEntries(content, address.Name, vendor, bounds);
            bundle.Mappings = mappings;
            result = bundle;
        }
        catch (Exception ex)
        {
            bundle.Source = ex.Message;
            result = bundle;
        }
        return result;
    }

    /// <summary>
    /// Builds the service address. The base is an attribute in the link namespace, reached through
    /// a fixed chain of nested elements; when that is blank, the base is path with one substring
    /// replaced. A parameter name with the first descendant value that starts with a fixed prefix
    /// follows, then fixed text and the root's attribute value. On success only Name is set, and
    /// Value carries the failure message.
    /// </summary>
    private static NameValuePair BuildAddress(XElement root, XElement source, string path)
    {
        XNamespace linkNamespace = StringTable.qlt(-1170411090);
        NameValuePair result = new NameValuePair();
        XElement service = source.Element(CurrentNamespace + StringTable.qlt(-1170411125))?.Element(CurrentNamespace + StringTable.qlt(-1170411107));
        if (service == null || path == null)
        {
            result.Value = StringTable.qlt(-1170411120);
            return result;
        }
        string text = service.Element(CurrentNamespace + StringTable.qlt(-1170411061))?.Element(CurrentNamespace + StringTable.qlt(-1170411043))?.Element(CurrentNamespace + StringTable.qlt(-1170407724))?.Element(CurrentNamespace + StringTable.qlt(-1170411054))?.Attribute(linkNamespace + StringTable.qlt(-1170417853))?.Value;
        if (string.IsNullOrWhiteSpace(text))
        {
            text = path.Replace(StringTable.qlt(-1170411459), StringTable.qlt(-1170411107));
        }
        if (!text.EndsWith(StringTable.qlt(-1170411513)))
        {
            // The separator is added only when the base lacks a fixed ending. For a base
            // "host/svc", the last segment "svc" has no '?', so '?' is added; for "host/svc?a=1",
            // the segment "svc?a=1" has one, so '&' is added.
            text += ((text.Split(new char[] { '/' }).LastOrDefault<string>() ?? string.Empty).Contains('?') ? '&' : '?').ToString();
        }
        string prefix = text;
        string parameterName = StringTable.qlt(-1170411489);
        // If no descendant value starts with the prefix, parameterValue is null and nothing
        // follows the parameter name.
        string parameterValue = service.Descendants(CurrentNamespace + StringTable.qlt(-1170408198))
            .FirstOrDefault(element => element.Value.StartsWith(StringTable.qlt(-1170408335)))?.Value;
        text = prefix + parameterName + parameterValue;
        text += StringTable.qlt(-1170411503);
        // A missing root attribute likewise adds only the separator.
        text = text + StringTable.qlt(-1170411449) + root.Attribute(StringTable.qlt(-1170357114))?.Value;
        result.Name = text;
        return result;
    }

    /// <summary>
    /// Looks for a vendor value among two kinds of descendants of content. The second kind is
    /// consulted only when the first kind yields nothing. The chosen value is appended to the name
    /// with a separator specific to its kind, and the value is returned; with no value the name is
    /// left as it was and null is returned. NameValuePair is a reference type, so the change made
    /// through the local pair is seen by the caller.
    /// </summary>
    private static string ApplyVendor(XElement content, ref NameValuePair address)
    {
        List<XElement> list = content.Descendants(CurrentNamespace + StringTable.qlt(-1170411433)).ToList<XElement>();
        List<XElement> list2 = content.Descendants(CurrentNamespace + StringTable.qlt(-1170411347)).ToList<XElement>();
        if (list.Any<XElement>())
        {
            string text = FindValue(list);
            if (text != null)
            {
                NameValuePair pair = address;
                pair.Name = pair.Name + StringTable.qlt(-1170411357) + text;
                return text;
            }
        }
        if (list2.Any<XElement>())
        {
            string text2 = FindValue(list2);
            if (text2 != null)
            {
                NameValuePair pair = address;
                pair.Name = pair.Name + StringTable.qlt(-1170411337) + text2;
                return text2;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true only when the file loads, has a container element and that container holds at
    /// least one export element. Every exception, including load errors, gives false. Like the
    /// other entry points, it sets CurrentNamespace.
    /// </summary>
    public static bool IsValidFeed(string path)
    {
        try
        {
            XElement root = XDocument.Load(path).Root;
            if (root == null)
            {
                return false;
            }
            CurrentNamespace = root.Name.Namespace;
            XElement container = root.Element(CurrentNamespace + StringTable.qlt(-1170408299));
            if (container == null)
            {
                return false;
            }
            if (container.Elements(CurrentNamespace + StringTable.qlt(-1170408429)).Any<XElement>())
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
    /// An exact match anywhere in the list beats a prefix match, so an exact value later in the
    /// list wins over an earlier value that only starts with the prefix. Returns null when neither
    /// kind of match exists.
    /// </summary>
    private static string FindValue(List<XElement> elements)
    {
        string text = elements.FirstOrDefault(element => element.Value == StringTable.qlt(-1170408380))?.Value;
        if (text == null)
        {
            XElement match = elements.FirstOrDefault(element => element.Value.StartsWith(StringTable.qlt(-1170408364)));
            if (match == null)
            {
                return null;
            }
            text = match.Value;
        }
        return text;
    }

    /// <summary>
    /// Passes the direct content items to TreeWalker.nxq, with a selector for each element's
    /// same-named children and an action that adds ReadEntry's result. ReadEntry returns null for
    /// items that have neither their own bounds nor a fallback, and the final Where drops those.
    /// </summary>
    private static List<MappingEntry2> CollectEntries(XElement content, string code, string vendor, Bounds bounds)
    {
        List<XElement> children = content.Elements(CurrentNamespace + StringTable.qlt(-1170418535)).ToList<XElement>();
        List<MappingEntry2> entries = new List<MappingEntry2>();
        TreeWalker.nxq<XElement>(
            children,
            element => element.Elements(CurrentNamespace + StringTable.qlt(-1170418535)).ToList<XElement>(),
            element => entries.Add(ReadEntry(element, code, vendor, bounds)),
            true);
        return entries.Where(entry => entry != null).ToList<MappingEntry2>();
    }

    /// <summary>
    /// Turns one content item into an entry whose Value is the code, a separator and the item's
    /// label. Bounds come from the first bounds element at any depth below the item, else from its
    /// direct corners element, else from the content-level fallback. With none of these, the item
    /// is skipped by returning null.
    /// </summary>
    private static MappingEntry2 ReadEntry(XElement element, string code, string vendor, Bounds fallbackBounds)
    {
        string label = element.Element(CurrentNamespace + StringTable.qlt(-1170371609))?.Value;
        string key = element.Element(CurrentNamespace + StringTable.qlt(-1170408218))?.Value;
        MappingEntry2 entry = new MappingEntry2
        {
            Key = key,
            Label = label,
            Value = code + StringTable.qlt(-1170407826) + label
        };
        XElement boundsElement = element.Descendants(CurrentNamespace + StringTable.qlt(-1170411163)).FirstOrDefault<XElement>();
        XElement cornersElement = element.Element(CurrentNamespace + StringTable.qlt(-1170411194));
        // An incomplete bounds element gives null here even when a corners element exists, so the
        // fallback is used in that case.
        Bounds bounds = ReadBounds(boundsElement, cornersElement) ?? fallbackBounds;
        if (bounds == null)
        {
            return null;
        }
        double elevation;
        // Thousands separators are accepted in the invariant culture, so "1,250.5" reads as
        // 1250.5. A missing or unparsable value leaves the elevation at 0.
        double.TryParse(element.Element(CurrentNamespace + StringTable.qlt(-1170411381))?.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out elevation);
        BoundingBoxInfo info = new BoundingBoxInfo
        {
            Code = vendor,
            MinX = bounds.GetValueA(),
            MinY = bounds.GetValueB(),
            MaxY = bounds.GetValueC(),
            MaxX = bounds.GetValueD(),
            Elevation = elevation
        };
        // A present transform element must carry all four attributes in Formats.eqt form.
        // Otherwise double.Parse throws, and ParseLinked reports the message in Source.
        XElement transform = element.Element(CurrentNamespace + StringTable.qlt(-1170402671));
        if (transform != null)
        {
            info.OffsetX = double.Parse(transform.Attribute(StringTable.qlt(-1170411375))?.Value, Formats.eqt);
            info.OffsetY = double.Parse(transform.Attribute(StringTable.qlt(-1170411290))?.Value, Formats.eqt);
            info.Scale = double.Parse(transform.Attribute(StringTable.qlt(-1170411269))?.Value, Formats.eqt);
            info.Rotation = double.Parse(transform.Attribute(StringTable.qlt(-1170411280))?.Value, Formats.eqt);
        }
        entry.Measurements = info;
        return entry;
    }

    /// <summary>
    /// Reads four named child values into a Bounds, parsed with NumberStyles.Any in a culture built
    /// from the string table, so separators follow that culture and not the invariant one. If any
    /// of the four children is missing, it returns null; a present but unparsable value throws. The
    /// third child goes to D and the fourth to C.
    /// </summary>
    private static Bounds ReadBoundsElements(XContainer container)
    {
        if (container == null)
        {
            return null;
        }
        CultureInfo cultureInfo = new CultureInfo(StringTable.qlt(-1170376767), false);
        XElement firstElement = container.Element(CurrentNamespace + StringTable.qlt(-1170411323));
        XElement secondElement = container.Element(CurrentNamespace + StringTable.qlt(-1170410708));
        XElement thirdElement = container.Element(CurrentNamespace + StringTable.qlt(-1170410701));
        XElement fourthElement = container.Element(CurrentNamespace + StringTable.qlt(-1170410726));
        if (secondElement == null || firstElement == null || thirdElement == null || fourthElement == null)
        {
            return null;
        }
        Bounds result = new Bounds();
        result.SetValueA(double.Parse(firstElement.Value, NumberStyles.Any, cultureInfo));
        result.SetValueB(double.Parse(secondElement.Value, NumberStyles.Any, cultureInfo));
        result.SetValueD(double.Parse(thirdElement.Value, NumberStyles.Any, cultureInfo));
        result.SetValueC(double.Parse(fourthElement.Value, NumberStyles.Any, cultureInfo));
        return result;
    }

    /// <summary>
    /// Reads two pairs from four attributes and orders them, so attribute order does not matter.
    /// With x1 = 5 and x2 = 2, A gets 2 and B gets 5; likewise C takes the larger and D the smaller
    /// of y1 and y2. Missing or unparsable attributes count as 0, so a present element never yields
    /// null.
    /// </summary>
    private static Bounds ReadCorners(XElement element)
    {
        if (element == null)
        {
            return null;
        }
        double x1;
        double.TryParse(element.Attribute(StringTable.qlt(-1170411375))?.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out x1);
        double y1;
        double.TryParse(element.Attribute(StringTable.qlt(-1170411290))?.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out y1);
        double x2;
        double.TryParse(element.Attribute(StringTable.qlt(-1170411269))?.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out x2);
        double y2;
        double.TryParse(element.Attribute(StringTable.qlt(-1170411280))?.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out y2);
        Bounds result = new Bounds();
        result.SetValueA(Math.Min(x1, x2));
        result.SetValueB(Math.Max(x1, x2));
        result.SetValueC(Math.Max(y1, y2));
        result.SetValueD(Math.Min(y1, y2));
        return result;
    }

    /// <summary>
    /// A present bounds element takes precedence, and its result is returned even when it is null.
    /// The corners element is consulted only when no bounds element exists, and with neither
    /// element the result is null.
    /// </summary>
    private static Bounds ReadBounds(XElement boundsElement, XElement cornersElement)
    {
        if (boundsElement != null)
        {
            return ReadBoundsElements(boundsElement);
        }
        if (cornersElement == null)
        {
            return null;
        }
        return ReadCorners(cornersElement);
    }
}
