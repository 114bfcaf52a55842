/*
 * Turns a RenderDocument's pages and elements into records written through a TsvWriter and then
 * runs an external converter on them. Callers bracket each page with BeginPage or BeginGroup and
 * EndPage, and pass elements to WriteElement, which recurses into composites and dispatches arcs,
 * lines, paths, labels and hyperlinks to their writers. Images and fonts become files in a
 * per-exporter working folder. They are declared by records inserted at lineIndex and deduplicated
 * through id dictionaries. Export adds the properties record, writes the files the converter
 * reads, runs it and deletes the working folder whether or not the run succeeded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

internal sealed class DocumentExporter
{
    private readonly ExportOptions options;
    private bool exported;
    private readonly RenderDocument document;
    /// <summary>
    /// These three are static, so one value applies to every exporter. Each stays null until its
    /// setter runs, except that the constructor fills cacheRoot with a default while it is still
    /// null.
    /// </summary>
    private static string converterPath;
    private static string cacheRoot;
    /// <summary>
    /// Receives the failing method and a message. Each call site checks for null, so with no
    /// handler set, the errors caught in LoadDefaultFont, AddImage and WriteText go unreported.
    /// </summary>
    private static Action<System.Reflection.MethodBase, string> errorHandler;
    /// <summary>
    /// Id given to the next new image and the numeric suffix of its file name. It only grows, so
    /// ids are 0, 1, 2 in order of first appearance.
    /// </summary>
    private int imageCount = 0;
    private int fontCount = 0;
    /// <summary>
    /// True between BeginPage or BeginGroup and EndPage. BeginPage refuses to run while it is set;
    /// SetTransform and EndPage refuse to run while it is clear.
    /// </summary>
    private bool pageOpen = false;
    /// <summary>
    /// Position at which declaration records are inserted rather than appended. It advances after
    /// each image declaration and after the default font declaration, so the next such record lands
    /// after the previous one.
    /// </summary>
    private int lineIndex = 0;
    private readonly TsvWriter writer;
    /// <summary>
    /// Set once FreeType error 139 is caught in WriteText while the default font is registered.
    /// From then on GetFontKey returns the fallback key for every label.
    /// </summary>
    private bool useDefaultFont = false;

    /// <summary>
    /// Maps a hash of the image bytes as passed in, not as converted, to the image id. Identical
    /// input therefore reuses one file and one record.
    /// </summary>
    private Dictionary<string, int> imageIds = new Dictionary<string, int>();
    /// <summary>
    /// Both dictionaries are keyed by the string from GetFontKey. WriteText reads fontIds through
    /// the indexer, so a label whose key is missing throws KeyNotFoundException, while a missing
    /// metrics entry only skips measuring and clipping.
    /// </summary>
    private Dictionary<string, IFontMetrics> fontMetrics = new Dictionary<string, IFontMetrics>();
    private Dictionary<string, int> fontIds = new Dictionary<string, int>();
    /// <summary>
    /// Font ids whose characters AddFont shifted into the private use range. WriteText applies the
    /// same shift to the text of labels set in these fonts, so both sides match.
    /// </summary>
    private HashSet<int> privateUseFonts = new HashSet<int>();

    private readonly FrameCodec faceLoader = new FrameCodec();
    /// <summary>
    /// Holds the per-page offset entries added by BeginPage and the document properties merged in
    /// by CollectPages. All of them are written as one record at the end.
    /// </summary>
    private Dictionary<string, string> properties = new Dictionary<string, string>();
    /// <summary>
    /// Constant factor applied on top of the document text scale to every label size before it is
    /// written.
    /// </summary>
    private readonly double textScale = 0.99088299933;
    /// <summary>
    /// One-based counter used to build the per-page property keys. It advances once per BeginPage.
    /// </summary>
    private int pageNumber = 1;

    /// <summary>
    /// Builds the working folder path from options.nfu (or the temp path when nfu is null), a
    /// lookup-string subfolder, and a folder named nfv or a random name. options.nfu is overwritten
    /// in place with that full path, which every later file write and Export's cleanup use.
    /// </summary>
    internal DocumentExporter(RenderDocument document, ExportOptions options)
    {
        this.options = options;

        string folderName = GetOptions().nfv;
        if (folderName == null)
        {
            folderName = System.IO.Path.GetRandomFileName();
        }
        if (GetOptions().nfu == null)
        {
            GetOptions().nfu = System.IO.Path.Combine(System.IO.Path.GetTempPath(), ResourceStringLoader.LookupString(1372472875), folderName);
        }
        else
        {
            GetOptions().nfu = System.IO.Path.Combine(GetOptions().nfu, ResourceStringLoader.LookupString(1372472875), folderName);
        }
        // When nfw is set, an existing folder of that name is deleted recursively first. Otherwise
        // leftover files stay, and CreateDirectory keeps the existing folder.
        if (System.IO.Directory.Exists(GetOptions().nfu) && GetOptions().nfw)
        {
            System.IO.Directory.Delete(GetOptions().nfu, true);
        }
        System.IO.Directory.CreateDirectory(GetOptions().nfu);
        this.document = document;
        // The cache root is static, so the default under the application data folder is chosen
        // once and then kept for later instances.
        if (GetCacheRoot() == null)
        {
            SetCacheRoot(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), ResourceStringLoader.LookupString(1372472857)));
        }
        System.IO.Directory.CreateDirectory(GetCacheRoot());
        writer = new TsvWriter();
    }

    private ExportOptions GetOptions() => options;
    private RenderDocument GetDocument() => document;

    private static string GetConverterPath() => converterPath;
    internal static void SetConverterPath(string path)
    {
        converterPath = path;
    }
    private static string GetCacheRoot() => cacheRoot;
    internal static void SetCacheRoot(string path)
    {
        cacheRoot = path;
    }
    private static Action<System.Reflection.MethodBase, string> GetErrorHandler() => errorHandler;
    internal static void SetErrorHandler(Action<System.Reflection.MethodBase, string> handler)
    {
        errorHandler = handler;
    }

    /// <summary>
    /// Forwards to the writer's FilterLines and does not depend on page state.
    /// </summary>
    public void Flush()
    {
        writer.FilterLines();
    }

    /// <summary>
    /// Only a value whose top byte is zero counts as missing alpha. Because &gt;&gt; on an int is
    /// arithmetic, any nonzero alpha byte leaves the colour unchanged.
    /// </summary>
    private static int EnsureOpaque(int color)
    {
        // Check if alpha is zero and change it to ff
        if ((color >> 0x18) == 0x00)
        {
            // The int is widened for the OR and cast back, so 0x00336699 becomes 0xFF336699, which
            // as an int is negative.
            return (int)(color | 0xFF000000);
        }
        return color;
    }

    /// <summary>
    /// ORs every character with 0xF000, e.g. 'A' (0x0041) becomes 0xF041. Codes that already use
    /// the top four bits merge with them, so the mapping is one to one only for codes below 0x1000.
    /// </summary>
    private static string ToPrivateUseChars(string text)
    {
        return new string(Enumerable.Select(text, c => (char)(c | 0xf000)).ToArray());
    }

    /// <summary>
    /// Saves a font file and inserts its declaration record at lineIndex. When the face reports a
    /// Unicode charmap, the character list is shifted into the private use range and the font id is
    /// remembered, so WriteText shifts the label text the same way.
    /// </summary>
    private void AddFont(string fontName, int fontId, byte[] fontData, string characters, bool isVisible, bool isLocked, FontFace face)
    {
        bool remapped = false;
        uint faceIndex = 0;
        bool isFallback = false;
        if (face != null)
        {
            faceIndex = (uint)face.GetFaceIndex();
            if (face.HasUnicodeCharmap())
            {
                characters = ToPrivateUseChars(characters);
                privateUseFonts.Add(fontId);
                remapped = true;
            }
        }
        // The file name comes from the font id plus a lookup suffix, so two calls with the same id
        // write to the same path.
        string fontPath = System.IO.Path.Combine(GetOptions().nfu, fontId.ToString() + ResourceStringLoader.LookupString(1372483036));
        // With empty font data no file is written, yet the record still carries fontPath.
        if (Enumerable.Any(fontData))
        {
            System.IO.File.WriteAllBytes(fontPath, fontData);
        }
        // Duplicates are removed first so each character code appears once. Each code is formatted
        // with the same lookup format string that LoadDefaultFont uses.
        var distinctChars = Enumerable.Distinct(characters);
        var charArray = Enumerable.ToArray(distinctChars);
        var uniqueText = new string(charArray);
        var codes = Enumerable.Select(uniqueText, c => string.Format(ResourceStringLoader.LookupString(1372472889), Convert.ToUInt16((int)c)));
        var codeList = Enumerable.ToList(codes);
        // The record fields are the tag, id, a fallback flag that is false here, face index, path,
        // name, the visibility and lock flags, whether characters were remapped, and the code
        // list.
        writer.Stash().Write(ResourceStringLoader.LookupString(1372481038)).Write(fontId).Write(isFallback).Write(faceIndex).Write(fontPath).Write(fontName).Write(isVisible).Write(isLocked).Write(remapped).Write(codeList).InsertLine(lineIndex).Restore();
    }

    /// <summary>
    /// Builds the key by concatenating the name with the two flags, e.g. "Arial", true, false gives
    /// "ArialTrueFalse". Once useDefaultFont is set, every label maps to the fallback key whatever
    /// its font.
    /// </summary>
    private string GetFontKey(string fontName, bool isVisible, bool isLocked)
    {
        if (useDefaultFont)
        {
            return AppConfig2.FallbackFontKey;
        }
        return fontName + isVisible + isLocked;
    }

    private string GetFontKey(PathLabel label)
    {
        var fontName = label.FontName;
        bool isVisible = label.IsVisible;
        bool isLocked = label.IsLocked;
        var fontKey = GetFontKey(fontName, isVisible, isLocked);
        return fontKey;
    }

    /// <summary>
    /// Copies the first file in the system fonts folder whose name ends with the fallback suffix
    /// into the working folder. It registers the font's metrics and id under the fallback key and
    /// inserts its declaration, listing every distinct character of the given labels. Any exception
    /// goes to the error handler, and the font stays unregistered.
    /// </summary>
    private void LoadDefaultFont(List<PathLabel> labels)
    {
        try
        {
            // The registered flag is switched off while the default font loads and back on only when a font
            // file was found. WriteText's fallback checks this flag, so it cannot trigger again
            // unless the default font actually loaded.
            AppConfig2.SetFallbackFontRegistered(false);
            var files = System.IO.Directory.GetFiles(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Fonts));
            // Array.Find returns null when nothing matches, and File.Exists(null) is false, so
            // without a matching font the whole block is skipped.
            var fontFile = Array.Find<string>(files, f => f.EndsWith(AppConfig2.FallbackFontFileSuffix));
            List<string> content = null;
            if (File.Exists(fontFile))
            {
                byte[] fontArray = File.ReadAllBytes(fontFile);
                string tempFontPath = Path.Combine(GetOptions().nfu, string.Format(ResourceStringLoader.LookupString(1372502503), AppConfig2.FallbackFontId));
                File.WriteAllBytes(tempFontPath, fontArray);

                var initial = string.Empty;
                // All label texts are joined and reduced to distinct characters, e.g. "ab" and
                // "bc" give "abc", so the declaration lists each code once.
                var texts = labels.Select(l => l.Text);
                var allText = texts.Aggregate(initial, (a, b) => a + b);
                var uniqueText = new string(allText.Distinct().ToArray());
                content = Enumerable.ToList(uniqueText.Select(c => string.Format(ResourceStringLoader.LookupString(1372472889), Convert.ToUInt16(c))));

                // The same face object serves as the fallback key's metrics when WriteText
                // measures labels.
                FontFace font = (FontFace)faceLoader.CreateFace(fontArray, default(LoadFlags));
                fontMetrics[AppConfig2.FallbackFontKey] = (IFontMetrics)font;
                fontIds[AppConfig2.FallbackFontKey] = AppConfig2.FallbackFontId;

                // The fields follow AddFont's order: fallback id, false, face index 0, the copied
                // path, the fallback name, then false for visibility, lock and remapping.
                writer.Stash().Write(ResourceStringLoader.LookupString(1372481038)).Write(AppConfig2.FallbackFontId).Write(false).Write(0).Write(tempFontPath).Write(AppConfig2.FallbackFontName).Write(false).Write(false).Write(false).Write(content).InsertLine(lineIndex).Restore();
                lineIndex++;
                AppConfig2.SetFallbackFontRegistered(true);
            }
        }
        catch (Exception ex)
        {
            GetErrorHandler()?.Invoke(System.Reflection.MethodBase.GetCurrentMethod(), ResourceStringLoader.LookupString(1372502481) + ex.Message);
        }
    }

    /// <summary>
    /// Returns the id for an image, writing its file and declaration only the first time a given
    /// byte content is seen. Supported bytes are kept as they are; others are re-encoded, then
    /// converted to PNG if still missing, and an embedded fallback image is used when every step
    /// fails. Each failure goes to the error handler and does not stop the export.
    /// </summary>
    private int AddImage(byte[] data)
    {
        string key = TokenHashing.ComputeHash(data);

        if (imageIds.TryGetValue(key, out int existingId))
        {
            return existingId;
        }

        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(data))
        {
            byte[] imageBytes = null;

            try
            {
                // Supported data is kept byte for byte; only unsupported data goes through
                // ReencodeAsImage.
                if (!ImageCompressor.IsUnsupportedFormat(memoryStream))
                {
                    imageBytes = data;
                }
                if (imageBytes == null)
                {
                    imageBytes = ImageCompressor.ReencodeAsImage(memoryStream);
                }
            }
            catch (Exception ex)
            {
                GetErrorHandler()?.Invoke(System.Reflection.MethodBase.GetCurrentMethod(), ResourceStringLoader.LookupString(1372502444) + ex.ToString()?.Replace(ResourceStringLoader.LookupString(1372502394), ResourceStringLoader.LookupString(1372535153)));
            }
            // Runs only when the first attempt left imageBytes null, either because re-encoding
            // returned null or because it threw.
            try
            {
                if (imageBytes is null)
                {
                    imageBytes = ImageConverter.ConvertToPng(memoryStream);
                }
            }
            catch (Exception ex)
            {
                GetErrorHandler()?.Invoke(System.Reflection.MethodBase.GetCurrentMethod(), ResourceStringLoader.LookupString(1372502375) + ex.ToString()?.Replace(ResourceStringLoader.LookupString(1372502394), ResourceStringLoader.LookupString(1372535153)));
            }

            if (imageBytes == null)
            {
                // Bad decoding, use fallback img
                using (System.IO.Stream manifestResourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(ResourceStringLoader.LookupString(1372502348)))
                {
                    System.IO.MemoryStream fallbackStream = new System.IO.MemoryStream();
                    manifestResourceStream.CopyTo(fallbackStream);
                    imageBytes = fallbackStream.ToArray();
                }
                GetErrorHandler()?.Invoke(System.Reflection.MethodBase.GetCurrentMethod(), ResourceStringLoader.LookupString(1372502277));
            }

            data = imageBytes;
        }
        // The file name is nfv, or a fresh random name per image when nfv is null, with imageCount
        // appended, e.g. "page" and 3 give "page3" inside the working folder.
        string fileName = (GetOptions().nfv ?? System.IO.Path.GetRandomFileName()) + imageCount.ToString();
        string imagePath = System.IO.Path.Combine(GetOptions().nfu, fileName);

        System.IO.File.WriteAllBytes(imagePath, data);
        int imageId = imageCount;
        // The declaration record is inserted at lineIndex. Then lineIndex, the id map and
        // imageCount all advance together, so the next new image gets the next id and a later
        // slot.
        writer.Stash().Write(ResourceStringLoader.LookupString(1372502250)).Write(imageId).Write(imagePath).InsertLine(lineIndex).Restore();
        imageIds.Add(key, imageCount);
        lineIndex++;
        imageCount++;
        return imageId;
    }

    /// <summary>
    /// Expects components and alpha in the range 0 to 1. Each is scaled by 255 and truncated, e.g.
    /// (1.0, 0.5, 0.0) with alpha 1.0 gives bytes 255, 127, 0, 255 and packs to 0xFFFF7F00.
    /// </summary>
    private static int PackColor(Vector32 color, double alpha)
    {
        // 8 Bit integer components
        int cr = (int)(color.X * 255.0);
        int cg = (int)(color.Y * 255.0);
        int cb = (int)(color.Z * 255.0);
        int cf = (int)(alpha * 255.0);

        int packed = (cr << 0x10) + (cg << 0x08) + cb + (cf << 0x18);
        return packed;
    }

    /// <summary>
    /// Reads the red, green and blue bytes back as values from 0 to 1 and drops alpha. A byte of
    /// 127 returns as about 0.498, so a pack and unpack round trip is not exact.
    /// </summary>
    private static Vector32 UnpackColor(int color)
    {
        return new Vector32(((color >> 0x10) & 0x000000ff) / 255.0, ((color >> 0x08) & 0x000000ff) / 255.0, (color & 0x000000ff) / 255.0);
    }

    /// <summary>
    /// Writes a group record and marks the page as open. SetTransform and EndPage then accept
    /// calls, and BeginPage rejects them until EndPage runs.
    /// </summary>
    public void BeginGroup(uint groupId, AffineTransform transform, bool enabled)
    {
        writer.Write(ResourceStringLoader.LookupString(1372502228)).Write(groupId).Write(transform).Write(enabled).EndLine();
        pageOpen = true;
    }

    /// <summary>
    /// Allowed only while a page or group is open; otherwise it throws InvalidOperationException.
    /// </summary>
    public void SetTransform(Vector2 start, Vector2 end)
    {
        if (!pageOpen)
        {
            throw new InvalidOperationException(ResourceStringLoader.LookupString(1372502214));
        }
        writer.Write(ResourceStringLoader.LookupString(1372502164)).Write(start).Write(end).EndLine();
    }

    /// <summary>
    /// Starts a page by moving it so its start point lands on a whole-number origin and recording
    /// that origin as per-page offset properties. It then writes the page record with extent,
    /// state, user unit, transform history and an optional clip box. It throws when a page is
    /// already open, so pages cannot nest.
    /// </summary>
    public void BeginPage(Dragger page)
    {
        if (pageOpen)
        {
            throw new InvalidOperationException(ResourceStringLoader.LookupString(1372502157));
        }
        int state = page.GetState();
        double x = MathHelper.ThousandthsToMillimetres(page.GetStartPoint().X);
        double y = MathHelper.ThousandthsToMillimetres(page.GetStartPoint().Y);
        // Truncation drops the fraction toward zero, e.g. 12.7 becomes 12 and -3.4 becomes -3.
        Vector2 origin = new Vector2(Math.Truncate(x), Math.Truncate(y));
        Vector2 offset = new Vector2(MathHelper.MetresToPoints(origin.X), MathHelper.MetresToPoints(origin.Y));
        // The page is shifted before its points and history are read, so the record below carries
        // the moved coordinates.
        page.Move(-offset);
        AffineTransform history = page.GetHistory();
        Vector2 clipBoxMin = Vector2.Zero();
        Vector2 clipBoxMax = Vector2.Zero();
        // Without a target segment, the clip box is written as two zero vectors with the flag
        // false.
        bool hasClipBox = page.TargetSegment() != null;
        if (hasClipBox)
        {
            clipBoxMin = page.TargetSegment().lww;
            clipBoxMax = page.TargetSegment().lwx;
        }
        // Each offset is the truncated origin times the user unit, cast to int. Both are stored
        // under keys built from pageNumber, so each page gets its own pair; Add throws if a key
        // already exists.
        int offsetX = (int)(origin.X * GetDocument().GetUserUnit());
        int offsetY = (int)(origin.Y * GetDocument().GetUserUnit());
        properties.Add(string.Format(ResourceStringLoader.LookupString(1372502126), pageNumber), offsetX.ToString());
        properties.Add(string.Format(ResourceStringLoader.LookupString(1372502080), pageNumber), offsetY.ToString());
        pageNumber++;
        writer.Write(ResourceStringLoader.LookupString(1372502074)).Write(page.GetStartPoint()).Write(page.GetEndPoint()).Write(state).Write(GetDocument().GetUserUnit()).Write(history).Write(hasClipBox).Write(clipBoxMin).Write(clipBoxMax).EndLine();
        pageOpen = true;
    }

    /// <summary>
    /// Throws when no page is open, so every EndPage must follow a BeginPage or BeginGroup.
    /// </summary>
    public void EndPage()
    {
        if (!pageOpen)
        {
            throw new InvalidOperationException(ResourceStringLoader.LookupString(1372502052));
        }
        writer.Write(ResourceStringLoader.LookupString(1372502044)).EndLine();
        pageOpen = false;
    }

    /// <summary>
    /// Closes an open page and, if asked, resets the writer to a fresh header line. It then merges
    /// document properties into the property record and returns every line written so far.
    /// </summary>
    public List<string> CollectPages(bool reset)
    {
        if (pageOpen)
        {
            EndPage();
        }
        if (reset)
        {
            writer.Reset().Write(ResourceStringLoader.LookupString(1372502030)).EndLine();
        }
        var documentProperties = GetDocument().GetProperties();
        // Where is lazy, so each document property is checked against properties as the loop adds
        // earlier ones. Keys already present keep their existing values, and a repeated key is
        // added only once.
        var newProperties = Enumerable.Where(documentProperties, IsNewProperty);
        foreach (KeyValuePair<string, string> kvp in newProperties)
        {
            properties.Add(kvp.Key, kvp.Value);
        }
        writer.Write(ResourceStringLoader.LookupString(1372503034)).Write(properties).EndLine();
        return writer.GetLines();
    }

    /// <summary>
    /// Writes one element and everything nested in it. Any element whose index falls outside the
    /// pages list is ignored, e.g. index 3 with three pages. The type checks run in order, and only
    /// the first match is written.
    /// </summary>
    public void WriteElement(ElementBase element, AffineTransform transform, double scale, List<DrawingConverter.PageMarker> pages, BoundingBox2 clip, bool enforceMinWidth)
    {
        if (element.index < 0 || element.index > Enumerable.Count(pages) - 1)
        {
            return;
        }
        ArcShape arc = element as ArcShape;
        LineSegment line = element as LineSegment;
        PathShape path = element as PathShape;
        PathLabel label = element as PathLabel;
        if (arc != null)
        {
            WriteArc(arc, transform, clip);
        }
        else if (line != null)
        {
            WriteLine(line, transform);
        }
        else if (path != null)
        {
            WritePath(path, transform, scale, enforceMinWidth);
        }
        else if (label != null)
        {
            WriteText(label, transform, scale, clip);
        }
        else if (element is Hyperlink)
        {
            WriteHyperlink(element as Hyperlink, transform, scale);
        }
        else if (element is CompositeNode)
        {
            CompositeNode composite = element as CompositeNode;
            // Children are written with the same transform, scale and clip, and each child faces
            // the same index check.
            foreach (ElementBase child in composite.children)
            {
                WriteElement(child, transform, scale, pages, clip, enforceMinWidth);
            }
        }
        else if (element is EllipticalArc)
        {
            EllipticalArc ellipse = element as EllipticalArc;
            List<Vector2> points = new List<Vector2>();
            List<int> colours = new List<int>();
            // Collect fills points in pairs. Each pair becomes a LineSegment coloured by its first
            // point's entry and carrying the ellipse's index, so it passes the index check again.
            ellipse.Collect(ref points, ref colours, new BoundingBox2());
            for (int i = 0; i < Enumerable.Count(points); i += 2)
            {
                LineSegment segment = new LineSegment(points[i], points[i + 1], colours[i], ellipse.index, null);
                WriteElement(segment, transform, scale, pages, clip, enforceMinWidth);
            }
        }
        writer.Reset();
    }

    /// <summary>
    /// Writes a hyperlink record with its location, scaled size, target, kind, jump point and
    /// parsed page index. Links of kind None or with a non-finite location are skipped, as are GoTo
    /// links whose jump point is non-finite.
    /// </summary>
    private void WriteHyperlink(Hyperlink link, AffineTransform transform, double scale)
    {
        if (link == null)
        {
            return;
        }
        if (link.Kind == Hyperlink.LinkType.None)
        {
            return;
        }
        if (GeometryUtils.IsNonFinite(link.Location))
        {
            return;
        }
        Vector2 location = transform.TransformPoint(link.Location);
        Vector2 goToPoint = Vector2.Zero();
        if (link.Kind == Hyperlink.LinkType.GoTo)
        {
            if (GeometryUtils.IsNonFinite(link.GoToPoint))
            {
                return;
            }
            goToPoint = transform.TransformPoint(link.GoToPoint);
        }
        string target = link.Target;
        int pageIndex = -1;
        // For GoTo the page number is read, but the full target is still written. For named and
        // JavaScript actions the page prefix is also stripped from target. Other kinds keep page
        // index -1.
        switch (link.Kind)
        {
            case Hyperlink.LinkType.GoTo:
                pageIndex = ParsePageTarget(target, out _);
                break;
            case Hyperlink.LinkType.NamedAction:
            case Hyperlink.LinkType.JavaScriptAction:
                pageIndex = ParsePageTarget(target, out target);
                break;
        }
        writer.Write(ResourceStringLoader.LookupString(1372502993)).Write(0).Write(location).Write(link.Width * scale).Write(link.Height * scale).Write(target).Write((int)link.Kind).Write(goToPoint).Write(pageIndex).EndLine();
    }

    /// <summary>
    /// Reads a leading page number before the first slash, e.g. "12/next" returns 12 and sets
    /// remainder to "next". Every failure returns -1 and leaves remainder equal to target.
    /// </summary>
    private static int ParsePageTarget(string target, out string remainder)
    {
        remainder = target;
        if (string.IsNullOrEmpty(target))
        {
            return -1;
        }
        int slashIndex = target.IndexOf('/');
        // A missing slash (-1) and a slash at position 0, as in "/next", both count as no page.
        if (slashIndex <= 0)
        {
            return -1;
        }
        int pageIndex;
        // NumberStyles.None allows digits only, so "-2/x", "+2/x" and " 2/x" all fail.
        if (!int.TryParse(target.Substring(0, slashIndex), System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out pageIndex))
        {
            return -1;
        }
        remainder = target.Substring(slashIndex + 1);
        return pageIndex;
    }

    /// <summary>
    /// Writes an arc record whose end point comes from ssl. With a clip box, the whole arc is
    /// dropped unless start, end and centre all lie inside it after transforming; the arc is never
    /// cut.
    /// </summary>
    private void WriteArc(ArcShape arc, AffineTransform transform, BoundingBox2 clip)
    {
        if (arc == null)
        {
            return;
        }
        if (GeometryUtils.IsNonFinite(arc.StartPoint) || GeometryUtils.IsNonFinite(arc.Center) || GeometryUtils.IsNonFinite(arc.ssl))
        {
            return;
        }
        // When the document override is enabled, the arc takes the override colour at full alpha.
        // Otherwise depth is used, with missing alpha made opaque. WriteLine and WriteText choose
        // colour the same way.
        int color = GetDocument().IsEnabled() ? PackColor(GetDocument().GetOverrideColor(), 1.0) : EnsureOpaque(arc.depth);
        double lineWidth = GetDocument().GetLineWidth();
        bool isArc = true;
        Vector2 start = transform.TransformPoint(arc.StartPoint);
        Vector2 end = transform.TransformPoint(arc.ssl);
        Vector2 center = transform.TransformPoint(arc.Center);
        Vector2 startCheck = start;
        Vector2 endCheck = end;
        Vector2 centerCheck = center;
        if (clip != null && (!clip.Contains(startCheck) || !clip.Contains(endCheck) || !clip.Contains(centerCheck)))
        {
            return;
        }
        writer.Write(ResourceStringLoader.LookupString(1372502981)).Write(color).Write(lineWidth).Write(isArc).Write(start).Write(end).Write(center).EndLine();
    }

    /// <summary>
    /// Uses the same record layout as WriteArc, with the flag false and no centre. Lines are not
    /// checked against a clip box.
    /// </summary>
    private void WriteLine(LineSegment line, AffineTransform transform)
    {
        if (line == null)
        {
            return;
        }
        if (GeometryUtils.IsNonFinite(line.Start) || GeometryUtils.IsNonFinite(line.End))
        {
            return;
        }
        int color = GetDocument().IsEnabled() ? PackColor(GetDocument().GetOverrideColor(), 1.0) : EnsureOpaque(line.depth);
        double lineWidth = GetDocument().GetLineWidth();
        bool isArc = false;
        Vector2 start = transform.TransformPoint(line.Start);
        Vector2 end = transform.TransformPoint(line.End);
        writer.Write(ResourceStringLoader.LookupString(1372502963)).Write(color).Write(lineWidth).Write(isArc).Write(start).Write(end).EndLine();
    }

    /// <summary>
    /// Chains directed edges into point lists by always following the first unused outgoing edge
    /// from the current end point, and starts a new list when stuck. Each edge is used once, so the
    /// walk ends. Edges (0,1), (1,2), (2,0) give one list p0, p1, p2, p0. A list whose ends differ
    /// is still kept, and a message is written to the console.
    /// </summary>
    private static List<List<Vector2>> BuildLoops(IReadOnlyList<Vector2> points, ICollection<(int, int)> edges)
    {
        if (edges.Count == 0)
        {
            return new List<List<Vector2>>();
        }
        // Adjacency maps each start vertex to its end vertices in input order. An entry is removed
        // once its list empties, so an empty dictionary means every edge was used.
        var groups = edges.GroupBy(pair => pair.Item1);
        var adjacency = Enumerable.ToDictionary(groups, g => g.Key, g => Enumerable.ToList(Enumerable.Select(g, p => p.Item2)));
        var loops = new List<List<Vector2>>();
        var current = new List<Vector2>();

        (int, int) edge = edges.First();
        // The first edge is consumed by hand so the walk below can start from its end point.
        adjacency[edge.Item1].Remove(edge.Item2);
        if (!adjacency[edge.Item1].Any())
        {
            adjacency.Remove(edge.Item1);
        }
        current.Add(points[edge.Item1]);
        current.Add(points[edge.Item2]);
        bool done = false;
        while (!done)
        {
            int from = edge.Item2;
            List<int> targets;
            if (adjacency.TryGetValue(from, out targets) && targets.Any())
            {
                int next = targets[0];
                targets.Remove(next);
                if (!targets.Any())
                {
                    adjacency.Remove(from);
                }
                edge = (from, next);
                current.Add(points[next]);
            }
            else
            {
                if (current[0] != current[current.Count - 1])
                {
                    Console.WriteLine(ResourceStringLoader.LookupString(1372502968));
                }
                loops.Add(current);
                current = new List<Vector2>();
                // A new chain starts from the first remaining dictionary entry and its first
                // target.
                if (adjacency.Count > 0)
                {
                    KeyValuePair<int, List<int>> keyValuePair = adjacency.First();
                    edge = (keyValuePair.Key, keyValuePair.Value[0]);
                    current.Add(points[edge.Item1]);
                    current.Add(points[edge.Item2]);
                    adjacency[edge.Item1].Remove(edge.Item2);
                    if (!adjacency[edge.Item1].Any())
                    {
                        adjacency.Remove(edge.Item1);
                    }
                    continue;
                }
                done = true;
            }
        }
        return loops;
    }

    /// <summary>
    /// Splits each triangle into its three directed edges, chains them with BuildLoops, drops exact
    /// duplicate loops and returns the simplified outlines. Triangle 0, 1, 2 yields edges (0,1),
    /// (1,2), (2,0) and one closed loop.
    /// </summary>
    private static List<List<Vector2>> TrianglesToOutlines(List<Vector2> points, List<int> triangles)
    {
        if (!Enumerable.Any(triangles))
        {
            return new List<List<Vector2>>();
        }
        List<(int A, int B)> edges = new List<(int, int)>();
        // The bound Count - 2 skips a trailing incomplete triple, e.g. seven indices give two
        // triangles.
        for (int i = 0; i < triangles.Count - 2; i += 3)
        {
            ValueTuple<int, int> firstEdge = (triangles[i], triangles[i + 1]);
            ValueTuple<int, int> secondEdge = (triangles[i + 1], triangles[i + 2]);
            ValueTuple<int, int> thirdEdge = (triangles[i + 2], triangles[i]);
            edges.Add(firstEdge);
            edges.Add(secondEdge);
            edges.Add(thirdEdge);
        }
        PathSet pathSet = new PathSet(RemoveDuplicateLoops(BuildLoops(points, edges)));
        return pathSet.Simplify(8).ToPointLists();
    }

    /// <summary>
    /// Buckets loops by the sum of X plus Y over their points and compares only within a bucket.
    /// Only loops with the same points in the same order and the same starting point are dropped;
    /// the same ring traced from another start or in reverse is kept.
    /// </summary>
    private static List<List<Vector2>> RemoveDuplicateLoops(List<List<Vector2>> loops)
    {
        Dictionary<double, List<List<Vector2>>> loopsBySum = new Dictionary<double, List<List<Vector2>>>();
        foreach (var loop in loops)
        {
            List<List<Vector2>> existing;
            double sum = Enumerable.Sum(Enumerable.Select(loop, p => p.X + p.Y));
            if (!loopsBySum.TryGetValue(sum, out existing))
            {
                loopsBySum[sum] = new List<List<Vector2>> { loop };
            }
            else if (!Enumerable.Any(existing, other => Enumerable.SequenceEqual(other, loop)))
            {
                // SequenceEqual on Vector2 values needs every coordinate to match exactly.
                loopsBySum[sum].Add(loop);
            }
        }
        return Enumerable.ToList(Enumerable.SelectMany(loopsBySum.Values, group => group));
    }

    /// <summary>
    /// Writes a filled and stroked path record with colours, width, an optional image mapping,
    /// transformed points, the raw edge list, outlines built from the triangles and a winding rule.
    /// The fill colour comes from Colour and the stroke colour from depth, each made opaque when
    /// its alpha is missing.
    /// </summary>
    private void WritePath(PathShape path, AffineTransform transform, double scale, bool enforceMinWidth)
    {
        if (path == null)
        {
            return;
        }
        Vector2 uv0 = Vector2.Zero();
        Vector2 uv1 = Vector2.Zero();
        Vector2 uv2 = Vector2.Zero();
        Vector2 p0 = Vector2.Zero();
        Vector2 p1 = Vector2.Zero();
        Vector2 p2 = Vector2.Zero();
        List<List<Vector2>> outlines = new List<List<Vector2>>();
        int fillColor = EnsureOpaque(path.Colour);
        int strokeColor = EnsureOpaque(path.depth);

        // With override enabled, a path without triangles has only its stroke replaced by the
        // override colour; its fill stays as it is.
        if (GetDocument().IsEnabled())
        {
            if (path.Triangles.Count == 0)
            {
                strokeColor = PackColor(GetDocument().GetOverrideColor(), 1.0);
            }
        }

        // Under override, a filled path gets one colour for both fill and stroke, chosen from the
        // fill's average brightness.
        if (GetDocument().IsEnabled() && path.Triangles.Count > 0)
        {
            double alpha = 1.0;
            Vector32 fill = UnpackColor(fillColor);
            double brightness = (fill.X + fill.Y + fill.Z) / 3.0;
            Vector32 colour = default(Vector32);

            // A dark override (all three channels below 1.0) or a near white fill gives grey at
            // the fill's brightness. A white fill gives white, and a mid grey fill with a black
            // override stays the same mid grey.
            if ((GetDocument().GetOverrideColor().X < 1.0 && GetDocument().GetOverrideColor().Y < 1.0 && GetDocument().GetOverrideColor().Z < 1.0) || brightness > 0.999)
            {
                colour = new Vector32(brightness, brightness, brightness);
            }
            else if (brightness < 0.001 && fill == UnpackColor(strokeColor))
            {
                // A near black fill equal in colour to the stroke takes the override at full
                // alpha, e.g. a red override turns a black filled and stroked shape red.
                colour = GetDocument().GetOverrideColor();
            }
            else
            {
                // Every other fill takes the override colour with alpha 0.
                colour = GetDocument().GetOverrideColor();
                alpha = 0.0;
            }

            fillColor = PackColor(colour, alpha);
            strokeColor = PackColor(colour, alpha);
        }
        // With enforceMinWidth, the width is raised to the document line width divided by the user
        // unit. Thickness 0.1 at scale 2 gives 0.2; with width 1 and user unit 2 it is raised to
        // 0.5.
        double lineWidth = path.Thickness * scale;
        if (enforceMinWidth && lineWidth < GetDocument().GetLineWidth() / GetDocument().GetUserUnit())
        {
            lineWidth = GetDocument().GetLineWidth() / GetDocument().GetUserUnit();
        }
        bool enabled = path.Enabled;
        int imageId;
        // A payload is registered through AddImage, which may reuse an earlier id. An id of -1
        // means no image and leaves all six mapping vectors at zero.
        if (path.Payload != null)
        {
            imageId = AddImage(path.Payload);
        }
        else
        {
            imageId = -1;
        }

        // Points are transformed once here and shared by the outlines, the image mapping and the
        // record.
        List<Vector2> points = path.Points.ConvertAll(transform.TransformPoint);
        List<int> edges = path.Edges;
        List<(int, int)> edgePairs = new List<(int, int)>();
        for (int i = 0; i < edges.Count - 1; i += 2)
        {
            edgePairs.Add((edges[i], edges[i + 1]));
        }
        outlines = TrianglesToOutlines(points, path.Triangles);
        if (imageId >= 0)
        {
            // Handles are texture coordinates with Y flipped, e.g. (0.2, 0.3) becomes (0.2, 0.7).
            // They are indexed with triangle indices, so they must line up with Points.
            List<Vector2> handles = Enumerable.ToList(Enumerable.Select(path.Handles, h => new Vector2(h.X, 1.0 - h.Y)));
            if (handles.Count > 0 && path.Triangles.Count >= 3)
            {
                // The first triangle's three corners and their texture coordinates define the
                // image mapping.
                uv0 = handles[path.Triangles[0]];
                uv1 = handles[path.Triangles[1]];
                uv2 = handles[path.Triangles[2]];
                p0 = points[path.Triangles[0]];
                p1 = points[path.Triangles[1]];
                p2 = points[path.Triangles[2]];
            }
            else
            {
                // Without handles or a triangle, the image is stretched over the bounding box.
                // (min X, min Y) maps to (0,0), (max X, min Y) to (1,0) and (min X, max Y) to
                // (0,1).
                uv0 = new Vector2(0.0, 0.0);
                uv1 = new Vector2(1.0, 0.0);
                uv2 = new Vector2(0.0, 1.0);
                Vector2 min = new Vector2(Enumerable.Min(points, a => a.X), Enumerable.Min(points, a => a.Y));
                Vector2 max = new Vector2(Enumerable.Max(points, a => a.X), Enumerable.Max(points, a => a.Y));
                p0 = new Vector2(min.X, min.Y);
                p1 = new Vector2(max.X, min.Y);
                p2 = new Vector2(min.X, max.Y);
            }
        }
        int windingRule = MapWindingRule(path.Kind);
        writer.Write(ResourceStringLoader.LookupString(1372473543)).Write(strokeColor).Write(lineWidth).Write(enabled).Write(imageId).Write(uv0).Write(uv1).Write(uv2).Write(p0).Write(p1).Write(p2).Write(fillColor).Write(points).Write(edges).Write(outlines).Write(windingRule).EndLine();
    }

    /// <summary>
    /// Writes a text record with colour, font id, anchor, alignment, angle, size, layout lines and
    /// character codes. Labels with blank text, a non-finite position or a scaled size below 0.001
    /// are skipped. Left aligned labels with known metrics are also skipped unless all four corners
    /// of their measured box lie inside the clip.
    /// </summary>
    private void WriteText(PathLabel label, AffineTransform transform, double scale, BoundingBox2 clip)
    {
        try
        {
            if (label == null)
            {
                return;
            }
            // Trim runs on Text directly, so Text must not be null.
            if (GeometryUtils.IsNonFinite(label.Position) || string.IsNullOrEmpty(label.Text.Trim()))
            {
                return;
            }
            Vector2 position = transform.TransformPoint(label.Position);
            if (GeometryUtils.IsNonFinite(position))
            {
                return;
            }
            double fontSize = label.Size * GetDocument().GetTextScale() * scale;
            string fontKey = GetFontKey(label);
            // The font must already be registered; a missing key throws KeyNotFoundException,
            // which the catch below does not handle.
            int fontId = fontIds[fontKey];
            IFontMetrics metrics;
            if (fontMetrics.TryGetValue(fontKey, out metrics))
            {
                double width = MathHelper.MeasureTextWidth(metrics, fontSize, label.Text);
                double height = MathHelper.MeasureLineHeight(metrics, fontSize, label.Text);
                if (clip != null)
                {
                    // The box is built from position toward +X and +Y, and only for left
                    // alignment; centred and right aligned labels skip the test.
                    if (label.Alignment == PathLabel.Alignment2.Left)
                    {
                        List<Vector2> corners = new List<Vector2>
                        {
                            new Vector2(position.X, position.Y),
                            new Vector2(position.X, position.Y + height),
                            new Vector2(position.X + width, position.Y),
                            new Vector2(position.X + width, position.Y + height)
                        };
                        foreach (Vector2 pt in corners)
                        {
                            if (!clip.Contains(pt))
                            {
                                return;
                            }
                        }
                    }
                }
            }
            // Size 10 with document text scale 1 and scale 1 gives fontSize 10 and a written size
            // of about 9.91.
            double scaledSize = fontSize * textScale;
            if (scaledSize < 0.001)
            {
                return;
            }
            int color = GetDocument().IsEnabled() ? PackColor(GetDocument().GetOverrideColor(), 1.0) : EnsureOpaque(label.depth);
            Vector2 anchor = position;
            int alignment = 0;
            // Alignments other than left, centre and right fall back to 0, the same as left.
            if (label.Alignment == PathLabel.Alignment2.Left)
            {
                alignment = 0;
            }
            else if (label.Alignment == PathLabel.Alignment2.Center)
            {
                alignment = 1;
            }
            else if (label.Alignment == PathLabel.Alignment2.Right)
            {
                alignment = 2;
            }
            // The angle is converted from radians to degrees, e.g. π/2 becomes 90.
            double angle = label.Angle * 180.0 / System.Math.PI;
            double labelScale = label.Scale2;
            double skew = label.Skew;
            double offset = label.Offset;
            string text = label.Text;
            bool isVisible = label.IsVisible;
            bool isLocked = label.IsLocked;
            bool usesCodes = label.UsesCodes;
            bool isReversed = label.IsReversed;
            List<ushort> codes = null;
            if (label.CodePoints != null)
            {
                // Each code point is cast to ushort, so values above 65535 keep only their low 16
                // bits.
                codes = Enumerable.ToList(Enumerable.Select(label.CodePoints, c => (ushort)c));
            }
            else
            {
                codes = new List<ushort>();
            }
            // Keeps the text in step with AddFont, which shifted this font's character list into
            // the private use range.
            if (privateUseFonts.Contains(fontId))
            {
                text = ToPrivateUseChars(text);
            }
            List<List<Vector2>> lines = (label.Layout == null) ? null : label.Layout.mlx;
            if (lines == null)
            {
                lines = new List<List<Vector2>>();
            }
            else
            {
                // Each layout line is replaced in the label's own list by its transformed copy, so
                // the label keeps the transformed points afterwards.
                for (int i = 0; i < lines.Count; i++)
                {
                    lines[i] = lines[i].ConvertAll(transform.TransformPoint);
                }
            }
            // When useDefaultFont is set, the fallback id is written, which is also the value
            // fontIds holds under the fallback key.
            writer.Write(ResourceStringLoader.LookupString(1372502935)).Write(color).Write(useDefaultFont ? AppConfig2.FallbackFontId : fontId).Write(anchor).Write(alignment)
                .Write(angle).Write(scaledSize).Write(labelScale).Write(skew).Write(offset).Write(text).Write(isVisible).Write(isLocked)
                .Write(usesCodes).Write(isReversed).Write(codes).Write(lines).EndLine();
        }
        catch (SharpFont.FreeTypeException ex)
        {
            // FreeType error 139 switches every later label to the default font, but only while
            // the default font is registered. The exception is always rethrown, so the current label is not
            // written.
            if ((int)ex.Error == 139 && AppConfig2.IsFallbackFontRegistered())
            {
                var action = GetErrorHandler();
                if (action != null)
                {
                    action(MethodBase.GetCurrentMethod(), ResourceStringLoader.LookupString(1372502940));
                }
                useDefaultFont = true;
            }
            throw;
        }
    }

    /// <summary>
    /// Starts the converter with every argument appended to one string between two lookup strings,
    /// then waits for it. Failures become exceptions: first whatever ErrorFactory builds from the
    /// exit code, both outputs and the failing record line, then ConverterFailedException for any
    /// other nonzero exit code. It returns the argument string.
    /// </summary>
    private static string RunConverter(string[] arguments)
    {
        System.Diagnostics.ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo();
        processStartInfo.CreateNoWindow = true;
        foreach (string argument in arguments)
        {
            processStartInfo.Arguments = processStartInfo.Arguments + ResourceStringLoader.LookupString(1372481396) + argument + ResourceStringLoader.LookupString(1372502843);
        }
        // SetConverterPath overrides the default location, which is next to this assembly under a
        // lookup subfolder.
        if (GetConverterPath() != null)
        {
            processStartInfo.FileName = GetConverterPath();
        }
        else
        {
            string directoryName = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            processStartInfo.FileName = System.IO.Path.Combine(directoryName, ResourceStringLoader.LookupString(1372472875), ResourceStringLoader.LookupString(1372502818));
        }
        using (System.Diagnostics.Process process = new System.Diagnostics.Process())
        {
            processStartInfo.UseShellExecute = false;
            processStartInfo.RedirectStandardError = true;
            processStartInfo.RedirectStandardOutput = true;
            process.StartInfo = processStartInfo;
            process.Start();
            // Standard output is read asynchronously while standard error is read to the end, so
            // neither redirected pipe can fill and stall the process.
            var outputTask = process.StandardOutput.ReadToEndAsync();
            string errorOutput = process.StandardError.ReadToEnd();
            string standardOutput = outputTask.Result;
            // WaitForExit takes milliseconds, so the limit is ten minutes; running past it throws
            // UploadConstants.
            if (!process.WaitForExit(600000))
            {
                throw new UploadConstants();
            }
            // A file named after arguments[1] plus a suffix holds a line number, and Skip(n - 1)
            // picks line n of arguments[1], e.g. 5 gives its fifth line. Text that is not a number
            // leaves failedLine empty, and ReadAllText throws when that file does not exist.
            string lineNumberText = System.IO.File.ReadAllText(arguments[1] + ResourceStringLoader.LookupString(1372502804));
            string failedLine = string.Empty;
            if (int.TryParse(lineNumberText, out int lineNumber))
            {
                failedLine = Enumerable.FirstOrDefault(Enumerable.Skip(System.IO.File.ReadLines(arguments[1]), lineNumber - 1));
            }
            ResourceBase error = ErrorFactory.CreateError(process.ExitCode, errorOutput, standardOutput, failedLine);
            if (error != null)
            {
                throw error;
            }
            if (process.ExitCode != 0)
            {
                throw new ConverterFailedException(string.Format(ResourceStringLoader.LookupString(1372502791), new object[]
                {
                    process.ExitCode,
                    errorOutput,
                    standardOutput,
                    processStartInfo.FileName,
                    processStartInfo.Arguments,
                    failedLine
                }));
            }
        }
        return processStartInfo.Arguments;
    }

    /// <summary>
    /// Writes content plus a lookup terminator as UTF-8 into directory, replacing any file of that
    /// name, and returns the full path.
    /// </summary>
    private static string WriteTextFile(string fileName, string content, string directory)
    {
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(content + ResourceStringLoader.LookupString(1372472347));
        string path = System.IO.Path.Combine(directory, fileName);
        System.IO.File.WriteAllBytes(path, bytes);
        return path;
    }

    /// <summary>
    /// Appends each line with the platform newline as UTF-8, creating the file when it is absent;
    /// an existing file keeps its earlier lines.
    /// </summary>
    private static string AppendLines(string fileName, List<string> lines, string directory)
    {
        string path = System.IO.Path.Combine(directory, fileName);
        using (System.IO.FileStream fileStream = new System.IO.FileStream(path, System.IO.FileMode.Append))
        {
            foreach (string line in lines)
            {
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(line + System.Environment.NewLine);
                fileStream.Write(bytes, 0, bytes.Length);
            }
        }
        return path;
    }

    /// <summary>
    /// Collects the records, writes three files into the working folder and runs the converter with
    /// a lookup-string command followed by their paths. arguments[1] is therefore the lines file
    /// that RunConverter reads back on failure. The finally block deletes the working folder even
    /// when the converter throws, taking every font and image file with it.
    /// </summary>
    public List<string> Export(bool reset)
    {
        List<string> result = CollectPages(reset);
        DateTime now = DateTime.Now;
        now = now.ToLocalTime();
        // The output file name is built in the cache root from the local date, the short time with
        // colons turned into dots (14:05 becomes 14.05) and the name of nft without its extension.
        string outputPath = System.IO.Path.Combine(GetCacheRoot(), string.Format(ResourceStringLoader.LookupString(1372502641), new object[]
        {
            now.Year,
            now.Month,
            now.Day,
            now.ToShortTimeString().Replace(':', '.'),
            System.IO.Path.GetFileNameWithoutExtension(GetOptions().nft)
        }));
        // The target and output files each hold a path rather than data: nft with its extension
        // changed, and outputPath.
        string targetFile = WriteTextFile(ResourceStringLoader.LookupString(1372502638), System.IO.Path.ChangeExtension(GetOptions().nft, ResourceStringLoader.LookupString(1372559575)), GetOptions().nfu);
        string linesFile = AppendLines(ResourceStringLoader.LookupString(1372502616), result, GetOptions().nfu);
        string outputFile = WriteTextFile(ResourceStringLoader.LookupString(1372502601), outputPath, GetOptions().nfu);
        try
        {
            RunConverter(new string[]
            {
                ResourceStringLoader.LookupString(1372502580),
                linesFile,
                targetFile,
                outputFile
            });
        }
        finally
        {
            System.IO.Directory.Delete(GetOptions().nfu, true);
            exported = true;
        }
        return result;
    }

    /// <summary>
    /// Lets CollectPages skip document properties whose keys are already set.
    /// </summary>
    private bool IsNewProperty(KeyValuePair<string, string> property)
    {
        return !properties.ContainsKey(property.Key);
    }

    /// <summary>
    /// Maps Top to 2, Middle to 1, and Bottom and every other kind to 0.
    /// </summary>
    internal static int MapWindingRule(PathShape.ShapeKind kind)
    {
        switch (kind)
        {
            case PathShape.ShapeKind.Top:
                return 2;
            case PathShape.ShapeKind.Bottom:
                return 0;
            case PathShape.ShapeKind.Middle:
                return 1;
            default:
                return 0;
        }
    }
}
