/*
 * Reads XML capability and layer documents and turns them into PublishOptions lists of FileItem
 * and CommentThread entries, source links and bounding boxes. Each public entry point loads a file
 * with XDocument.Load, stores the root namespace in the thread-static ServiceNamespace and then
 * calls private readers that build element names from that field, so a reader must run on the same
 * thread after its load. LoadCapabilities and LoadLayerDocument catch exceptions and put the
 * message in OutputPath, while the source readers put load errors into NameValue.Value and leave
 * Name null. FetchAllSources runs FetchSource in parallel, and because the namespace is per
 * thread, each worker keeps its own document's namespace. DelegateCache supplies cached selectors
 * and predicates for the LINQ queries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

/// <summary>
/// All methods share the per-thread static ServiceNamespace. Each load overwrites it, and the read helpers use
/// it afterwards, so a document must be read right after it is loaded.
/// </summary>
internal sealed class CapabilitiesParser
{
    //--------
    //Metadata
    //--------

    //XML namespace of the loaded document
    [ThreadStatic]
    public static XNamespace ServiceNamespace = string.Empty;

    //Read the xml-file and create the item and configuration lists
    public static PublishOptions LoadCapabilities(string e)
    {
        // OutputPath doubles as the error slot: each failure below stores a message there and
        // returns o with whatever lists were already set.
        XElement v = null; PublishOptions o = new PublishOptions(); //Declaration


        try
        {
            //Load the file as an XElement
            v = XDocument.Load(e).Root;
            if (v is null) { o.OutputPath = ResourceStringLoader.LookupString(1372475386); return o; }


            //Get the XML namespace from the file
            ServiceNamespace = v.Name.Namespace;
            // Child elements may use a second namespace, which is taken from the first descendant
            // in document order. A root with no descendants makes First throw, and the catch below
            // turns that into the OutputPath message.
            XNamespace childNamespace = v.Descendants().First().Name.Namespace;

            //Read the items
            var sources = v.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372475359));
            // The root v is passed along so that BuildSourceUrl can fall back to layer
            // descriptions anywhere in the document.
            List<FileItem> omc = ReadFileItems(sources, v, childNamespace);
            o.Items = omc;

            //Read the configurations
            List<CommentThread> oec = ReadCommentThreads(sources, childNamespace);
            o.Threads = oec;

        }
        catch (Exception ex) { o.OutputPath = ex.Message; }

        return o;
    }

    //Create an item for every listed element
    private static List<FileItem> ReadFileItems(XElement e, XElement o, XNamespace x)
    {
        //Declaration
        List<FileItem> y = new List<FileItem>();

        //Get all listed elements
        List<XElement> vp = e.Elements(ServiceNamespace + ResourceStringLoader.LookupString(1372481516)).ToList();


        // Each listed element yields exactly one FileItem. Missing id, name or extent children
        // give null fields instead of skipping the element.
        foreach (XElement app in vp)
        {
            //Get the id
            XElement idElement = app.Element(x + ResourceStringLoader.LookupString(1372475336));

            //Get the name
            XElement nameElement = app.Element(x + ResourceStringLoader.LookupString(1372474379));

            //Get the extent
            XElement extentElement = app.Element(x + ResourceStringLoader.LookupString(1372562025));
            // ReadExtent returns null when the extent child is absent, and the ?. accesses below
            // then leave all four RangeFilter bounds null.
            var bbpoints = ReadExtent(x, extentElement);

            //Get the source
            string source = BuildSourceUrl(o, app, x);

            // Pattern takes the raw last-modified text, or null when the element is missing.
            // Values collects the title of each model element, with a null entry for a model that
            // has no title.
            XElement lastModifiedElem = app.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372475316));
            string lastModified = lastModifiedElem != null ? lastModifiedElem.Value : null;
            List<string> models = app.Elements(ServiceNamespace + ResourceStringLoader.LookupString(1372475303)).ToList()
                .Select(DelegateCache.TitleSelector ?? (DelegateCache.TitleSelector = new Func<XElement, string>(DelegateCache.Shared.TitleOf))).ToList();


            //Add the item to the list
            FileItem fileItem = new FileItem
            {
                Id = idElement?.Value,
                Name = nameElement?.Value,
                Path = source,
                Metadata = new RangeFilter
                {
                    Pattern = lastModified,
                    Values = models,
                    MinValue = bbpoints?.longMin,
                    MaxValue = bbpoints?.latMin,
                    MinExtent = bbpoints?.longMax,
                    MaxExtent = bbpoints?.latMax
                }
            };

            FileItem to = fileItem;
            y.Add(to);
        }



        return y;
    }

    /// <summary>
    /// Returns the first two numbers of each of two space-separated children as one tuple. For
    /// example, '24.5 60.1' and '25.0 61.2' give (24.5, 60.1, 25.0, 61.2). Both children are parsed
    /// with the invariant culture, so the decimal mark must be a period. A missing child, fewer
    /// than two numbers, or a double space that yields an empty token makes the call throw.
    /// </summary>
    private static (double longMin, double latMin, double longMax, double latMax)? ReadExtent(XNamespace e, XElement o)
    {
        if (o == null)
            return null;

        var dr = o.Element(e + ResourceStringLoader.LookupString(1372475295));
        var ex = o.Element(e + (ResourceStringLoader.LookupString(1372475277)));   
        
        var ws = dr.Value.Split(' ');
        double[] koordinaatit = ws.Select(DelegateCache.ParseInvariantDelegate ?? (DelegateCache.ParseInvariantDelegate = new Func<string, double>(DelegateCache.Shared.ParseInvariant))).ToArray();
        
        
        var ay = ex.Value.Split(' ');
        double[] koordinaatitMax = ay.Select(DelegateCache.ParseDelegate ?? (DelegateCache.ParseDelegate = x => double.Parse(x, CultureInfo.InvariantCulture))).ToArray();
        return (koordinaatit[0], koordinaatit[1], koordinaatitMax[0], koordinaatitMax[1]);
    }

    //Create a configuration for every listed configuration element
    private static List<CommentThread> ReadCommentThreads(XElement
        e, XNamespace o)
    {
        //Declaration
        XElement ss = null; string body; List<PrintLayout> vk;

        // Thread elements are looked up in the root namespace, while their name and shortcode
        // children use the child namespace o.
        List < XElement > dgn = e.Elements(ServiceNamespace + ResourceStringLoader.LookupString(1372474461)).ToList();
        List<CommentThread> doc = new List<CommentThread>();

        foreach (XElement dwg in dgn)
        {
            //Get the id
            ss = dwg;
            // The name child becomes the thread's Author.
            string id1 = ss.Element(o + ResourceStringLoader.LookupString(1372474379))?.Value;

            //Get the shortcode
            XElement dvg = ss.Element(o + ResourceStringLoader.LookupString(1372475235));

            string shortcode = null;
            // Only the text after the last ':' or '/' is kept. For example, 'a:b/c' gives 'c', and
            // a value that ends in a separator gives an empty string.
            if (dvg != null)
                shortcode = dvg.Value.Split(':', '/').Last();

            // Every thread gets the same looked-up body text.
            body = ResourceStringLoader.LookupString(1372475216);

            //Get the layouts
            vk = new List<PrintLayout>();
            // Layout children are read in document order, so Layouts keeps that order.
            foreach (XElement msg in ss.Elements(ServiceNamespace + ResourceStringLoader.LookupString(1372475214)))
            {

                // The four integer fields below use TryParse, so a missing or non-numeric element
                // leaves the value at 0 instead of failing.
                string trId = msg.Element(o + ResourceStringLoader.LookupString(1372474379))?.Value;

                //Get the level
                int.TryParse(msg.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372475197))?.Value, out int level);

                //Get the order
                int.TryParse(msg.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372475181))?.Value, out int order);

                //Get the type
                int.TryParse(msg.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372475164))?.Value, out int type);

                //Get the active value
                int.TryParse(msg.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372475122))?.Value, out int active);

                // The scale is required. A missing element passes null to double.Parse, and that
                // exception leaves ReadCommentThreads, as does a number not in the
                // Cultures.Numbers format. LoadCapabilities then catches it after Items is already
                // set.
                double nid = double.Parse(msg.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372475111))?.Value, Cultures.Numbers);

                // Coordinates
                var dd = ReadPoint(msg.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372475096)));

                PrintLayout layout = new PrintLayout() { Name = trId, Scale = nid, PageHeight = order, PageWidth = level, MarginLeft = dd.X, MarginTop = dd.Y, Columns = type, Rows = active };
                vk.Add(layout);
            }

            // The subject is a fixed prefix followed by the shortcode, except that one specific
            // shortcode value is swapped for a looked-up alternative. A null shortcode adds
            // nothing after the prefix.
            CommentThread thread = new CommentThread()
            {
                Author = id1,
                Subject = ResourceStringLoader.LookupString(1372475084) + (shortcode == ResourceStringLoader.LookupString(1372475064) ? ResourceStringLoader.LookupString(1372475051) : shortcode),
                Body = body,
                Layouts = vk
            };
            doc.Add(thread);

        }
        return doc;
    }

    //Read a point from space separated coordinates
    private static Vector2 ReadPoint(XElement e)
    {
        // At least two numbers are required, and only the first two are used. They are parsed with
        // Cultures.Numbers, not the invariant culture used for extents.
        var bk = e.Value.Split(' ');
        double[] dk = Array.ConvertAll(bk, DelegateCache.ParseConverter ?? (DelegateCache.ParseConverter = new Converter<string, double>(DelegateCache.Shared.ParseLocal)));
        Vector2 point = new Vector2(dk[0], dk[1]);
        return point;
    }

    //---------
    //Components
    //---------

    public static NameValue FetchSource(string e, string o, bool x, bool y)
    {
        // When x is set, the direct reader runs. Otherwise y must be true for the listed reader to
        // run, and false returns null without loading the file.
        if (x)
            return ReadDirectSource(e, o);
        else
        {
            if (!y)
                return null;

            return ReadListedSource(e, o);
        }
    }

    public static Dictionary<string, NameValue> FetchAllSources(List<ConnectionSettings2> e)
    {
        // SourceFetcher carries the input list and the shared result map into the parallel
        // callback.
        SourceFetcher fetcher = new SourceFetcher
        {
            Sources = e,
            Results = new Dictionary<string, NameValue>()
        };

        // At most ten documents are loaded at once.
        ParallelOptions options = new ParallelOptions() { MaxDegreeOfParallelism = 10 };

        // ForEach returns only after every source has been handled, so Results is complete when it
        // is returned. Each worker sets its own ServiceNamespace, so concurrent loads keep their
        // namespaces apart.
        Parallel.ForEach(fetcher.Sources, options, new Action<ConnectionSettings2>(fetcher.FetchOne));

        return fetcher.Results;
    }

    //Get only the link of the source
    public static string FetchSourceLink(string e, string o, bool x, bool y)
    {
        // Only the link is returned and any error text in Value is dropped, so a failed load and a
        // missing source both give null.
        if (x)
        {
            var comp = ReadDirectSource(e, o);
            if (comp is null)
                return null;
            return comp.Name;
        }

        else
        {
            if (!y)
                return null;
            return ReadListedSource(e, o)?.Name;
        }
    }

    /// <summary>
    /// Loads e and builds a request link from its root and named-values section. Returns the link
    /// in Name, or an error in Value with Name left null.
    /// </summary>
    private static NameValue ReadDirectSource(string e, string o)
    {
        XDocument s; Exception p; NameValue v = new NameValue();

        // A load failure is reported as a looked-up prefix followed by the exception message.
        try
        { s = XDocument.Load(e); }
        catch (Exception pk) { p = pk; v.Value = ResourceStringLoader.LookupString(1372475024) + p.Message; return v; }


        XElement xk = s?.Root;
        if (xk == null)
        {
            v.Value = ResourceStringLoader.LookupString(1372475386);
            return v;
        }

        // The namespace is set before any element lookup, because every name below is built from
        // it.
        ServiceNamespace = xk.Name.Namespace;

        XElement namedValues = xk.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372475018));
        if (namedValues == null)
        {
            v.Value = ResourceStringLoader.LookupString(1372475001);
            return v;
        }

        // BuildRequestUrl signals failure by a null Name and puts its message in Value, which is
        // copied over.
        NameValue res = BuildRequestUrl(xk, namedValues, e);
        if (res.Name is null)
        {
            v.Value = res.Value;
            return v;
        }
        XElement formatSource = namedValues.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372481516));
        // When the named values list an element, its format is appended to res.Name before the
        // separator and o are added.
        if (formatSource != null)
            AppendFormat(formatSource, ref res);

        // The result link is the request link, then a separator, then the requested name o. Errors
        // from BuildRequestUrl are returned in Value above.
        v.Name = res.Name + ResourceStringLoader.LookupString(1372474944) + o;

        return v;
    }

    /// <summary>
    /// Finds the listed element whose name child equals o and builds its source link with
    /// BuildSourceUrl.
    /// </summary>
    private static NameValue ReadListedSource(string e, string o)
    {
        // NameMatcher holds the wanted name and the child namespace so that its MatchesName method
        // can serve as the List.Find predicate.
        NameMatcher bk = new NameMatcher();
        bk.Name = o;

        XDocument s;
        NameValue v = new NameValue();

        try
        {
            s = XDocument.Load(e);
        }
        catch (Exception x)
        {
            v.Value = ResourceStringLoader.LookupString(1372475024) + x.Message;
            return v;
        }

        XElement xk = s?.Root;
        if (xk == null)
        {
            v.Value = ResourceStringLoader.LookupString(1372475386);
            return v;
        }

        ServiceNamespace = xk.Name.Namespace;
        // As in LoadCapabilities, the child namespace is that of the first descendant.
        bk.Namespace = xk.Descendants().First().Name.Namespace;

        XElement sources = xk.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372475359));
        if (sources == null)
        {
            v.Value = ResourceStringLoader.LookupString(1372474929);
            return v;
        }

        List<XElement> mc = sources.Elements(ServiceNamespace + ResourceStringLoader.LookupString(1372481516)).ToList();
        // Find returns null when no element matches. BuildSourceUrl then returns null, which leads
        // to the not-found message below.
        XElement mcr = mc.Find(bk.MatchesName);
        v.Name = BuildSourceUrl(xk, mcr, bk.Namespace);

        if (string.IsNullOrEmpty(v.Name))
        {
            v.Value = ResourceStringLoader.LookupString(1372474899);
        }

        return v;

    }

    //Build the source link of an element
    private static string BuildSourceUrl(XElement e, XElement o, XNamespace x)
    {
        // e is the document root and o the listed element. Without either, no link can be built.
        if (e is null || o is null)
            return null;

        // A template link comes from an attribute of a child of o. y stays null if that child or
        // attribute is missing.
        string y = o.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372471783))?.Attribute(ResourceStringLoader.LookupString(1372471765))?.Value;

        XElement sdr = o.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372471750));
        string wk;
        // wk is the name of the style child, or null when there is none.
        if (sdr != null)
        {
            wk = sdr.Element(x + ResourceStringLoader.LookupString(1372474379))?.Value;
        }
        else
        {
            wk = null;
        }
        string @as = wk;

        // Both placeholder tokens in the template are replaced by the style name. A null style
        // name removes them, since String.Replace with a null replacement deletes each occurrence.
        if (y != null)
        {
            y = y.Replace(ResourceStringLoader.LookupString(1372471730), @as);
            y = y.Replace(ResourceStringLoader.LookupString(1372471740), @as);
        }
        else
        {
            // Without a template, the link is built from the first layer description in the whole
            // document whose first attribute passes IsNamedLayer.
            List<XElement> wws = e.Descendants(x + ResourceStringLoader.LookupString(1372471726)).ToList();
            if (!wws.Any())
                return null;

            // With no element matching the named-layer test there is no link. First throws if the
            // matching element has no resource child.
            XElement layer = wws.FirstOrDefault(DelegateCache.FirstLayerPredicate ?? (DelegateCache.FirstLayerPredicate = new Func<XElement, bool>(DelegateCache.Shared.IsNamedLayer)));
            if (layer is null)
                return null;

            // The link is the first attribute of the first resource descendant, then a separator,
            // then the style name or a looked-up default.
            y = layer.Descendants(x + ResourceStringLoader.LookupString(1372471710)).First().FirstAttribute.Value + (ResourceStringLoader.LookupString(1372471684)) + (@as ?? ResourceStringLoader.LookupString(1372481299));
        }

        //Replace ownKeyName with ownKeyValue
        XElement owner = o.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372471670));
        // If o has an owner child, the token made of a fixed prefix, the owner key name and a
        // fixed suffix is replaced by the key value. A null value deletes the token, and a null
        // key name matches the bare prefix and suffix.
        var ownKeyName = owner?.Element(x + ResourceStringLoader.LookupString(1372474379))?.Value;
        var ownKeyValue = owner?.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372487467))?.Value;
        if (owner is not null)
        {
            y = y.Replace(ResourceStringLoader.LookupString(1372479001) + ownKeyName + ResourceStringLoader.LookupString(1372478977), ownKeyValue);
        }

        return y;
    }


    //---------
    //Layers
    //---------

    public static PublishOptions LoadLayerDocument(string e)
    {
        //Declaration
        PublishOptions o = new PublishOptions(); XElement v = null;

        // Every exception from the steps below ends up in OutputPath and leaves Items unset.
        try
        {
            //Load the file as an XElement
            v = XDocument.Load(e).Root;

            if (v is null)
            {
                o.OutputPath = ResourceStringLoader.LookupString(1372475386);
                return o;
            }

            //Get the XML namespace from the file
            ServiceNamespace = v.Name.Namespace;

            XElement mcr = v.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372475018));

            // When BuildRequestUrl leaves Name blank, its own error text is dropped and one shared
            // message is stored instead.
            NameValue mcrp = BuildRequestUrl(v, mcr, e);

            //Handle errors
            if (mcr is null || string.IsNullOrWhiteSpace(mcrp?.Name))
            {
                o.OutputPath = ResourceStringLoader.LookupString(1372471654);
                return o;
            }

            XElement mc = mcr.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372481516));

            // The format string returned by AppendFormat, or null, becomes the Tag stored as the
            // Name of every layer's SpatialBounds. mcrp.Name now carries the format as well.
            string id = AppendFormat(mc, ref mcrp);

            XElement geosetRef = mc?.Element((ServiceNamespace) + ResourceStringLoader.LookupString(1372471631));
            XElement catRef = mc?.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372471592));

            // These document-level bounds are the fallback for layers that give none of their own.
            Margins defaultBounds = ReadBounds(geosetRef, catRef);

            //Get the layers
            var m = ReadLayerItems(mc, mcrp.Name, id, defaultBounds);
            o.Items = m;
        }
        catch (Exception ex) { o.OutputPath = ex.Message; }

        return o;
    }

    /// <summary>
    /// Builds a request link from the reference inside o. When the reference has no link attribute,
    /// it uses x, the document path. On success the link is in Name; on failure Name is null and
    /// Value holds the message.
    /// </summary>
    private static NameValue BuildRequestUrl(XElement e, XElement o, string x)
    {
        // Link attributes are read in a separate looked-up namespace, not in ServiceNamespace.
        XNamespace nspace = ResourceStringLoader.LookupString(1372471552);
        NameValue res = new NameValue();

        XElement mcref = o.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372471525))?.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372471511));

        if (mcref is null || x is null)
        {
            res.Value = ResourceStringLoader.LookupString(1372471490);
            return res;
        }

        // The link is read through four nested elements down to an attribute, and any missing step
        // yields null.
        string mcefref = mcref?.Element((ServiceNamespace) + ResourceStringLoader.LookupString(1372471461))?.Element((ServiceNamespace) + ResourceStringLoader.LookupString(1372471447))?.Element((ServiceNamespace) + ResourceStringLoader.LookupString(1372471710))?.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372471452))?.Attribute(nspace + ResourceStringLoader.LookupString(1372481318))?.Value;

        // Without a link, the document path with one token replaced serves as the base.
        if (string.IsNullOrWhiteSpace(mcefref))
            mcefref = x.Replace(ResourceStringLoader.LookupString(1372471415), ResourceStringLoader.LookupString(1372471511));

        // Unless the base already ends with the looked-up terminator, a query separator is added.
        // It is '?' when the last path segment has no query yet and '&' when it does, so 'h/svc'
        // gets '?' and 'h/svc?a=1' gets '&'.
        if (!mcefref.EndsWith((ResourceStringLoader.LookupString(1372471401))))
        {
            var ch = mcefref.Split('/').LastOrDefault()?.Contains('?') == true ? '&' : '?';
            mcefref += ch;
        }

        //Append parameters to the URL
        string retx = mcefref;
        string ghi = (ResourceStringLoader.LookupString(1372471377));

        // The code is the first matching element that passes HasPrefixValue. When none does, mcode
        // is null and the concatenation adds nothing after ghi.
        var mcodeEl = mcref?.Descendants(ServiceNamespace + ResourceStringLoader.LookupString(1372475316))?.FirstOrDefault(DelegateCache.HasHrefPredicate ?? (DelegateCache.HasHrefPredicate = new Func<XElement, bool>(DelegateCache.Shared.HasPrefixValue)));
        string mcode = mcodeEl?.Value;

        mcefref = retx + ghi + mcode;

        // A fixed parameter and then the root's id attribute follow. A missing attribute leaves
        // the parameter name with an empty value.
        mcefref += ResourceStringLoader.LookupString(1372471363);

      

        //Append the id attribute of the root element
        mcefref = mcefref + ResourceStringLoader.LookupString(1372471337) + e.Attribute(ResourceStringLoader.LookupString(1372550210))?.Value;

        //Assign property
        res.Name = mcefref;

        return res;
    }

    /// <summary>
    /// Searches two kinds of descendants in turn and appends the first format found to o.Name, with
    /// the separator for its kind. The first kind wins whenever it yields a format. Returns the
    /// appended format, or null when neither kind has one and o is unchanged.
    /// </summary>
    private static string AppendFormat(XElement e, ref NameValue o)
    {
        List<XElement> x = e.Descendants(ServiceNamespace + ResourceStringLoader.LookupString(1372471321)).ToList();
        List<XElement> y = e.Descendants(ServiceNamespace + ResourceStringLoader.LookupString(1372471303)).ToList();

        if (x.Any())
        {
            string s = FindFormat(x);
            if (s != null)
            {
                NameValue tr = o;
                tr.Name += ResourceStringLoader.LookupString(1372471309) + s;
                return s;
            }
        }
        if (y.Any())
        {
            string s = FindFormat(y);
            if (s != null)
            {
                NameValue tr = o;
                tr.Name += ResourceStringLoader.LookupString(1372472313) + s;
                return s;
            }
        }
        return null;
    }

    //Checks if the file lists any layers
    public static bool HasLayers(string e)
    {
        //Declaration
        XElement o = null;

        // Any load or parse exception counts as no layers.
        try
        {
            o = XDocument.Load(e).Root;
            if (o is null)
                return false;

            // Sets the shared namespace as the other loaders do, so helpers called afterwards on
            // this thread read this document's names.
            XNamespace bb = o.Name.Namespace;
            ServiceNamespace = bb;

            XElement y = o.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372475359));
            // The result is true only when the sources element exists and has at least one thread
            // element.
            if (y != null && y.Elements(ServiceNamespace + ResourceStringLoader.LookupString(1372474461)).Any())
                return true;
            else
                return false;
        }
        catch (Exception)
        {
            return false;
        }
    }

    private static string FindFormat(List<XElement> e)
    {
        // Prefers the first element whose value equals the exact looked-up value. Only if none
        // exists does it take the first element whose text starts with the prefix. Returns null
        // when neither is found, including for an empty list.
        return e.FirstOrDefault(DelegateCache.HasIdPredicate ?? (DelegateCache.HasIdPredicate = new Func<XElement, bool>(DelegateCache.Shared.HasExactValue)))?.Value ?? e.FirstOrDefault(DelegateCache.HasTextPredicate ?? (DelegateCache.HasTextPredicate = new Func<XElement, bool>(DelegateCache.Shared.HasPrefixText)))?.Value;
    }

    //Read the layers and their nested layers
    private static List<FileItem> ReadLayerItems(XElement e, string o, string x, Margins y)
    {
        // The collector carries the link, format tag and default bounds into the visit callback
        // and gathers the items it creates.
        FeatureCollector collector = new FeatureCollector
        {
            Query = o,
            Tag = x,
            Bounds = y
        };
        // Visiting starts from the direct listed children of e, and GetChildren supplies the same
        // kind of element below each one.
        List<XElement> bk = e.Elements(ServiceNamespace + ResourceStringLoader.LookupString(1372481516)).ToList();
        collector.Features = new List<FileItem>();

        TreeExtensions.VisitDescendants(bk, (DelegateCache.ChildrenSelector ?? (DelegateCache.ChildrenSelector = new Func<XElement, IEnumerable<XElement>>(DelegateCache.Shared.GetChildren)))
            , new Action<XElement>(collector.AddFeature)
            , true);

        // Layers without bounds come back from ReadLayerItem as null and are dropped here.
        return collector.Features.Where(DelegateCache.PresentItemPredicate ?? (DelegateCache.PresentItemPredicate = new Func<FileItem, bool>(DelegateCache.Shared.IsPresent))).ToList();
    }

    /// <summary>
    /// Turns one layer element into a FileItem whose Path is the request link o, a separator and
    /// the layer name, with SpatialBounds tagged x. Returns null when neither the layer nor the
    /// default y supplies bounds.
    /// </summary>
    private static FileItem ReadLayerItem(XElement e, string o, string x, Margins y)
    {

        //Get the layer name
        string n = e.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372535611))?.Value;
        
        XElement sl = e.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372475336));

        string id = sl != null ? sl.Value : null;
        // A missing name leaves just the link and the separator in Path.
        string path = o + ResourceStringLoader.LookupString(1372474944) + n;

        //Create the item
        FileItem item = new FileItem
        {
            Id = id,
            Name = n,
            Path = path
        };

        //Get the bounding box
        XElement geoset = e.Descendants(ServiceNamespace + ResourceStringLoader.LookupString(1372471631))?.FirstOrDefault();
        XElement category = e.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372471592));

        // The first geoset at any depth wins over the category attributes. If the geoset lacks a
        // coordinate, ReadBoundingBox returns null, the category is not consulted, and the default
        // y is used instead.
        Margins boundingBox = ReadBounds(geoset, category);

        if (null == boundingBox)
            boundingBox = y;

        if (boundingBox == null)
            return null;

        // TryParse leaves OffsetZ at 0 when the element is missing or not a number.
        double.TryParse(e.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372472293))?.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double p);

        SpatialBounds location = new SpatialBounds
        {
            Name = x,
            MinX = boundingBox.GetLeft(),
            MinY = boundingBox.GetTop(),
            MaxY = boundingBox.GetRight(),
            MaxX = boundingBox.GetBottom(),

            OffsetZ = p
        };

        //Get the transform
        XElement xf = e.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372562025));

        // With a transform element present, all four attributes are required. A missing one sends
        // null to double.Parse, and the exception ends the whole LoadLayerDocument call with its
        // message.
        if (xf != null)
        {
            location.Rotation = double.Parse(xf.Attribute(ResourceStringLoader.LookupString(1372472259))?.Value, Cultures.Numbers);
            location.Elevation = double.Parse(xf.Attribute(ResourceStringLoader.LookupString(1372472264))?.Value, Cultures.Numbers);
            location.OffsetX = double.Parse(xf.Attribute(ResourceStringLoader.LookupString(1372472245))?.Value, Cultures.Numbers);
            location.OffsetY = double.Parse(xf.Attribute(ResourceStringLoader.LookupString(1372472226))?.Value, Cultures.Numbers);
        }

        item.Location = location;

        return item;
    }


    /// <summary>
    /// Builds Margins from four child elements, parsed with NumberStyles.Any and a culture named by
    /// a looked-up string. Returns null when any of the four is missing, and a value that does not
    /// parse throws.
    /// </summary>
    private static Margins ReadBoundingBox(XContainer e)
    {
        if (e is null)
            return null;

        // The false argument makes the culture ignore user overrides of its settings.
        CultureInfo c = new CultureInfo(ResourceStringLoader.LookupString(1372571397), false);

        XElement xMin = e.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372472239));
        XElement yMin = e.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372472198));
        XElement xMax = e.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372472189));
        XElement yMax = e.Element(ServiceNamespace + ResourceStringLoader.LookupString(1372472148));

        if (yMin is null || xMin is null || xMax is null || yMax is null)
        {
            return null;
        }

        Margins wk = new Margins();
        wk.SetLeft(double.Parse(xMin.Value, NumberStyles.Any, c));
        wk.SetTop(double.Parse(yMin.Value, NumberStyles.Any, c));
        wk.SetBottom(double.Parse(xMax.Value, NumberStyles.Any, c));
        wk.SetRight(double.Parse(yMax.Value, NumberStyles.Any, c));

        return wk;
    }

    /// <summary>
    /// Reads the same four attribute names as the layer transform, using the invariant culture.
    /// Each missing or invalid attribute counts as 0, so an element with no attributes gives
    /// all-zero bounds instead of null.
    /// </summary>
    private static Margins ReadBoundsAttributes(XElement e)
    {
        if (e is null)
            return null;

        double longMin, longMax, latMin, latMax;

        XAttribute sl = e.Attribute(ResourceStringLoader.LookupString(1372472259));
        string ej;
        if (sl != null)
        {
            ej = sl.Value;
        }
        else
        {
            ej = null;
        }
        double.TryParse(ej, NumberStyles.Any, CultureInfo.InvariantCulture, out longMin);
        double.TryParse(e.Attribute(ResourceStringLoader.LookupString(1372472264))?.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out latMax);
        double.TryParse(e.Attribute(ResourceStringLoader.LookupString(1372472245))?.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out longMax);
        double.TryParse(e.Attribute(ResourceStringLoader.LookupString(1372472226))?.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out latMin);

        Margins wk = new Margins();
        // Min and Max put each pair in order even if the document swaps them. For example, 5 and 2
        // give left 2 and bottom 5.
        wk.SetLeft(Math.Min(longMin, longMax));
        wk.SetTop(Math.Min(latMax, latMin));
        wk.SetRight(Math.Max(latMax, latMin));
        wk.SetBottom(Math.Max(longMin, longMax));
        return wk;
    }

    
    /// <summary>
    /// Uses the child elements of e when e exists and otherwise the attributes of o. With both
    /// null, the result is null.
    /// </summary>
    private static Margins ReadBounds(XElement e, XElement o)
    {
        return e switch
        {
            null => ReadBoundsAttributes(o),
            _ => ReadBoundingBox(e),
        };
    }

    /// <summary>
    /// Holds the search state for List.Find in ReadListedSource.
    /// </summary>
    private sealed class NameMatcher
    {
        public XNamespace Namespace;
        public string Name;

        internal bool MatchesName(XElement e)
        {
            // An element without a name child matches only when Name is null.
            string o = (e.Element(Namespace + ResourceStringLoader.LookupString(1372474379))?.Value);
            return o == Name;
        }
    }

    /// <summary>
    /// Shares the source list and the result map among the parallel FetchOne calls.
    /// </summary>
    private sealed class SourceFetcher
    {
        public List<ConnectionSettings2> Sources;
        public Dictionary<string, NameValue> Results;

        internal void FetchOne(ConnectionSettings2 e)
        {
            // UseSsl and RememberMe are passed as the direct and listed switches of FetchSource.
            NameValue comp = CapabilitiesParser.FetchSource(e.Host, e.Name, e.UseSsl, e.RememberMe);
            // Dictionary is not built for concurrent writes, so every access runs under one lock
            // on the shared Sources list. When two sources share a name, the first fetch to finish
            // keeps its result and later ones are discarded.
            lock (Sources)
            {
                if (!Results.ContainsKey(e.Name))
                    Results.Add(e.Name, comp);
            }
        }
    }

    private sealed class FeatureCollector
    {
        public string Query;
        public string Tag;
        public Margins Bounds;
        public List<FileItem> Features;

        /// <summary>
        /// Called once per visited element. Null results are added here and removed later by
        /// ReadLayerItems.
        /// </summary>
        internal void AddFeature(XElement e)
        {
            //Create an item
            FileItem o = CapabilitiesParser.ReadLayerItem(e, Query, Tag, Bounds);

            //Add the item to the list
            Features.Add(o);
        }
    }

    [Serializable]
    private sealed class DelegateCache
    {
        public static readonly DelegateCache Shared = new DelegateCache();
        public static Func<XElement, string> TitleSelector;
        public static Func<string, double> ParseInvariantDelegate;
        public static Func<string, double> ParseDelegate;
        public static Converter<string, double> ParseConverter;
        public static Func<XElement, bool> FirstLayerPredicate;
        public static Func<XElement, bool> HasHrefPredicate;
        public static Func<XElement, bool> HasIdPredicate;
        public static Func<XElement, bool> HasTextPredicate;
        public static Func<XElement, IEnumerable<XElement>> ChildrenSelector;
        public static Func<FileItem, bool> PresentItemPredicate;

        internal string TitleOf(XElement e)
        {
            // The lookup uses ServiceNamespace at call time, so the result depends on the document
            // last loaded on the calling thread.
            XElement o = e.Element(CapabilitiesParser.ServiceNamespace + ResourceStringLoader.LookupString(1372474461));
            return o is null ? null : o.Value;
        }

        internal double ParseInvariant(string e)
        {
            return double.Parse(e, CultureInfo.InvariantCulture);
        }

        internal double ParseLocal(string e)
        {
            // Cultures.Numbers is used for points and scales, while ParseInvariant handles
            // extents.
            return double.Parse(e, Cultures.Numbers);
        }

        internal bool IsNamedLayer(XElement e)
        {
            // Compares the first attribute. An element without attributes does not match.
            return e.FirstAttribute?.Value == ResourceStringLoader.LookupString(1372474417);
        }

        internal bool HasPrefixValue(XElement e)
        {
            // StartsWith without a comparison argument compares using the current culture.
            return e.Value.StartsWith(ResourceStringLoader.LookupString(1372474403));
        }

        internal bool HasExactValue(XElement e)
        {
            return e.Value == ResourceStringLoader.LookupString(1372474414);
        }

        internal bool HasPrefixText(XElement e)
        {
            return e.Value.StartsWith(ResourceStringLoader.LookupString(1372474398));
        }

        /// <summary>
        /// Returns the listed children of a layer, which are the same element kind as at the top
        /// level, so the visit descends through nested layers.
        /// </summary>
        internal IEnumerable<XElement> GetChildren(XElement e) => e.Elements(CapabilitiesParser.ServiceNamespace + ResourceStringLoader.LookupString(1372481516)).ToList();

        internal bool IsPresent(FileItem e)
        {
            return e != null;
        }
    }
}
