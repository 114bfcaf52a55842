/*
 * Turns a list of drawing shapes into text command lines for a page-based output and passes them
 * to an external tool that builds an archive file. A caller constructs the exporter, which creates
 * a scratch folder, and then calls RegisterFonts. Next it brackets each page with BeginPage and
 * EndPage and passes elements through RenderElement, and finally calls CreateArchive. Font and
 * image lines are placed at the running lineIndex position while drawing lines are appended, and
 * both go through one TabbedWriter. The tool path, data folder and logger are static, so every
 * instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

internal sealed class PageExporter
{
    /// <summary>
    /// Options for the export; the constructor rewrites its path to this instance's scratch folder,
    /// and later methods write fonts, images and text files there.
    /// </summary>
    private readonly ConnectionOptions options;
    private bool isCompleted;
    private readonly CalculationSettings settings;
    /// <summary>
    /// Static, so SetToolPath affects every exporter; when null, RunTool uses a default location
    /// beside the executing assembly.
    /// </summary>
    private static string toolPath;
    /// <summary>
    /// Static archive folder shared by all instances; the constructor fills it with an
    /// application-data default only when nothing was set.
    /// </summary>
    private static string dataFolder;
    /// <summary>
    /// Optional shared logging callback; every call site uses ?.Invoke, so leaving it null just
    /// drops the messages.
    /// </summary>
    private static Action<MethodBase, string> logger;
    /// <summary>
    /// Next image id and the suffix of the next image file name; it grows by one only when a new,
    /// not yet hashed, image is written.
    /// </summary>
    private int nextImageId;
    /// <summary>
    /// Maps the MD5 Base64 hash of the incoming image bytes to the image id, so identical payloads
    /// are written once.
    /// </summary>
    private Dictionary<String, int> imageIds = new Dictionary<String, int> { };
    /// <summary>
    /// Glyph sources by font key, used by WriteText to measure text for clipping; fallback-mapped
    /// keys share the fallback's source.
    /// </summary>
    private Dictionary<String, IStreamReader> fontSources = new Dictionary<string, IStreamReader>();
    /// <summary>
    /// Fixed factor applied to the text size after the clip measurement and before the minimum-size
    /// check.
    /// </summary>
    private readonly double textScale = 0.99088299933;
    /// <summary>
    /// Font id by font key; WriteText reads it with the indexer, so every key it meets must have
    /// been added by RegisterFonts.
    /// </summary>
    private Dictionary<String, int> fontIds = new Dictionary<String, int> { };
    /// <summary>
    /// Ids of fonts whose characters were shifted into the private-use range, so WriteText shifts
    /// their text the same way.
    /// </summary>
    private HashSet<int> privateUseFonts = new HashSet<int>();
    /// <summary>
    /// Set by BeginPage and BeginGroup and cleared by EndPage; AddSegment needs it set, and
    /// BeginPage needs it clear.
    /// </summary>
    private bool isPageOpen = false;
    private readonly PacketDecoder decoder = new PacketDecoder();
    /// <summary>
    /// Position where the next font or image line is inserted; each insertion advances it by one,
    /// keeping those lines in registration order.
    /// </summary>
    private int lineIndex = 0;
    private readonly TabbedWriter writer;
    /// <summary>
    /// Per-page origin offsets, keyed by page number, plus settings properties merged in by
    /// BuildOutput.
    /// </summary>
    private Dictionary<string, string> properties = new Dictionary<string, string>();
    /// <summary>
    /// Once set after a FreeType timeout it is never cleared, so every later glyph maps to the
    /// fallback font key and id.
    /// </summary>
    private bool useFallbackFont = false;
    /// <summary>
    /// One-based number used in the page offset property keys; it advances once per BeginPage.
    /// </summary>
    private int pageNumber = 1;

    /// <summary>
    /// Builds the scratch path as base, then a fixed subfolder, then the source name or a random
    /// name; the base is the given path or the temp folder.
    /// </summary>
    internal PageExporter(CalculationSettings calculationSettings, ConnectionOptions connectionOptions)
    {
        options = connectionOptions;
        // A random file name is used when no source is set, so separate exports do not share a
        // scratch folder.
        string folderName = GetOptions().source ?? Path.GetRandomFileName();
        if (GetOptions().path == null)
        {
            GetOptions().path = Path.Combine(Path.GetTempPath(), StringTable.kjf(1874178233), folderName);
        }
        else
        {
            GetOptions().path = Path.Combine(GetOptions().path, StringTable.kjf(1874178233), folderName);
        }
        // An existing scratch folder is deleted first, but only when the isVisible option is set;
        // otherwise old files stay and same-named files are overwritten.
        if (Directory.Exists(GetOptions().path) && GetOptions().isVisible)
        {
            Directory.Delete(GetOptions().path, true);
        }
        Directory.CreateDirectory(GetOptions().path);
        settings = calculationSettings;
        // Sets the shared data folder only if no caller set it, so an earlier SetDataFolder value
        // is kept.
        if (GetDataFolder() == null)
        {
            SetDataFolder(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.kjf(1874178215)));
        }
        Directory.CreateDirectory(GetDataFolder());
        writer = new TabbedWriter();
    }

    private ConnectionOptions GetOptions()
    {
        return options;
    }

    private CalculationSettings GetSettings()
    {
        return settings;
    }

    private static string GetToolPath()
    {
        return toolPath;
    }

    internal static void SetToolPath(string path)
    {
        toolPath = path;
    }

    private static string GetDataFolder()
    {
        return dataFolder;
    }

    internal static void SetDataFolder(string folder)
    {
        dataFolder = folder;
    }

    private static Action<MethodBase, string> GetLogger()
    {
        return logger;
    }

    internal static void SetLogger(Action<MethodBase, string> log)
    {
        logger = log;
    }

    public void Flush()
    {
        writer.FilterLines();
    }

    /// <summary>
    /// The arithmetic shift yields zero only for a non-negative colour with a zero alpha byte, e.g.
    /// 0x00FF0000 becomes 0xFFFF0000, while any colour with alpha bits set is returned as is.
    /// </summary>
    private static int EnsureOpaque(int color)
    {
        if (color >> 24 == 0) {
            return (int)(color | 0xFF000000);
        } else {
            return color;
        }
    }

    /// <summary>
    /// ORs each character with 0xF000, so 'A' (0x41) becomes U+F041; characters below 0x100 land in
    /// U+F000 to U+F0FF.
    /// </summary>
    private static string ShiftToPrivateUse(string text)
    {
        return new string(text.Select((char key) => {
            return (char)(key | 0xF000);
        }).ToArray());
    }

    /// <summary>
    /// Writes a font's bytes as fontId plus a fixed extension in the scratch folder and inserts one
    /// font line holding its id, face index, flags and the distinct character codes; the caller
    /// advances lineIndex.
    /// </summary>
    private void WriteFont(string fontName,
                           int fontId,
                           byte[] data,
                           string characters,
                           bool isLocked,
                           bool isHidden,
                           FreeTypeGlyphSource glyphSource)
    {
        bool usesPrivateUse = false;
        uint faceIndex = 0;
        bool reserved = false;
        // Only a glyph source with a Unicode charmap switches the font to private-use codes,
        // recording its id so WriteText shifts the text to match.
        if (glyphSource != null)
        {
            faceIndex = (uint)glyphSource.GetFaceIndex();
            if (glyphSource.HasUnicodeCharmap())
            {
                characters = ShiftToPrivateUse(characters);
                privateUseFonts.Add(fontId);
                usesPrivateUse = true;
            }
        }
        string fontPath = Path.Combine(GetOptions().path, fontId.ToString() + StringTable.kjf(1874172958));
        // Duplicate characters are dropped before formatting, so "aab" yields two codes.
        List<string> codes = new string(characters.Distinct().ToArray()).Select((char key) => {
            return string.Format(StringTable.kjf(1874178183), (object)Convert.ToUInt16(key));
        }).ToList();
        // Empty font data writes no file, but the font line is still inserted with the path.
        if (data.Any())
        {
            File.WriteAllBytes(fontPath, data);
        }
        writer.Stash().AppendText(StringTable.kjf(1874169931)).AppendInt(fontId).AppendBool(reserved).AppendUInt(faceIndex).AppendText(fontPath).AppendText(fontName).AppendBool(isLocked).AppendBool(isHidden).AppendBool(usesPrivateUse).AppendList(codes).InsertLine(lineIndex).Restore();
    }

    /// <summary>
    /// The key joins the label with both flags as text, e.g. "Arial", true, false gives
    /// "ArialTrueFalse", so one label with different styles gives separate fonts.
    /// </summary>
    private string GetFontKey(string label,
                              bool isLocked,
                              bool isHidden)
    {
        if (useFallbackFont)
        {
            return UiConstants.FallbackFontKey;
        }
        return label + isLocked.ToString() + isHidden.ToString();
    }

    private string GetFontKey(Glyph glyph)
    {
        return GetFontKey(glyph.Label, glyph.IsLocked, glyph.IsHidden);
    }

    /// <summary>
    /// Copies the first file in the system Fonts folder whose name ends with the fallback suffix
    /// into the scratch folder and registers it under the fixed fallback key and id.
    /// </summary>
    private void RegisterFallbackFont(List<Glyph> glyphs)
    {
        string fontFile = null;
        try
        {
            // The registered flag is set again only after the fallback is fully registered;
            // WriteText switches to the fallback only while it is set.
            UiConstants.SetFallbackFontRegistered(false);
            string[] fontFiles = Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.Fonts));
            fontFile = Array.Find(fontFiles, (Predicate<string>)((string file) => {
                return file.EndsWith(UiConstants.FallbackFontFileSuffix);
            }));

            // File.Exists returns false for a null path, so when no font matches nothing is
            // registered and the flag stays false.
            if (File.Exists(fontFile))
            {
                byte[] fontData = File.ReadAllBytes(fontFile);
                string fontPath = Path.Combine(GetOptions().path, string.Format(StringTable.kjf(1874178173), (object)UiConstants.FallbackFontId));
                File.WriteAllBytes(fontPath, fontData);
                // Codes cover the distinct characters of all glyph text joined together, not only
                // the unresolved groups.
                List<string> codes = glyphs.Select<Glyph, string>((Func<Glyph, string>)((Glyph glyph) => {
                    return glyph.Text;
                })).Aggregate<string, string>(string.Empty, (Func<string, string, string>)((string text, string next) => {
                    return text + next;
                })).Distinct().Select((Func<char, string>)((char key) => {
                    return string.Format(StringTable.kjf(1874178183), (object)Convert.ToUInt16(key));
                })).ToList();
                FreeTypeGlyphSource glyphSource = (FreeTypeGlyphSource)decoder.LoadFromBytes(fontData, default(DecodeOptions));
                fontSources[UiConstants.FallbackFontKey] = (IStreamReader)glyphSource;
                fontIds[UiConstants.FallbackFontKey] = UiConstants.FallbackFontId;
                // Unlike WriteFont, the face index is written as 0 and the locked, hidden and
                // private-use flags as false.
                writer.Stash().AppendText(StringTable.kjf(1874169931)).AppendInt(UiConstants.FallbackFontId).AppendBool(false).AppendInt(0).AppendText(fontPath).AppendText(UiConstants.FallbackFontName).AppendBool(false).AppendBool(false).AppendBool(false).AppendList(codes).InsertLine(lineIndex).Restore();
                lineIndex += 1;
                UiConstants.SetFallbackFontRegistered(true);
            }
        }
        catch (Exception ex)
        {
            // Any failure, including the decode or the cast to FreeTypeGlyphSource, is logged; the
            // flag stays false, so no group is mapped to the fallback.
            GetLogger()?.Invoke(MethodBase.GetCurrentMethod(), StringTable.kjf(1874178159) + ex.Message);
        }
    }

    /// <summary>
    /// Registers the fonts of the models' text before any page is drawn: the embedded file that a
    /// glyph names by its label is opened through the decoder (its flags as bold and italic) and
    /// written once per font key with the characters of that key's text; then the fallback font is
    /// registered, which writes the text whose font is not embedded or does not open.
    /// </summary>
    internal void RegisterFonts(List<ShapeBase> models)
    {
        // Embedded files are indexed by file name; with a repeated name, the later file wins.
        Dictionary<string, EmbeddedFile> files = new Dictionary<string, EmbeddedFile>();
        foreach (EmbeddedFile file in models.OfType<EmbeddedFile>().Where(file => !string.IsNullOrEmpty(file.FileName)))
        {
            files[file.FileName] = file;
        }
        List<Glyph> glyphs = models.OfType<Glyph>().Where(glyph => glyph.Text != null).ToList();
        List<IGrouping<string, Glyph>> unresolved = new List<IGrouping<string, Glyph>>();
        // Each font key group is resolved once from its first glyph; all glyphs in the group share
        // the label and flags, so the first stands for the rest.
        foreach (IGrouping<string, Glyph> group in glyphs.GroupBy(GetFontKey))
        {
            Glyph glyph = group.First();
            EmbeddedFile file;
            FreeTypeGlyphSource glyphSource = null;
            if (glyph.Label != null && files.TryGetValue(glyph.Label, out file) && file.Data != null && file.Data.Length > 0)
            {
                DecodeOptions decodeOptions = (glyph.IsLocked ? DecodeOptions.Locked : DecodeOptions.None) | (glyph.IsHidden ? DecodeOptions.Hidden : DecodeOptions.None);
                try
                {
                    // A FreeType error is logged and sends the group to the fallback; other
                    // exceptions from the decoder are not caught here.
                    glyphSource = decoder.LoadFromBytes(file.Data, decodeOptions) as FreeTypeGlyphSource;
                }
                catch (SharpFont.FreeTypeException ex)
                {
                    GetLogger()?.Invoke(MethodBase.GetCurrentMethod(), ex.Message);
                }
                if (glyphSource != null)
                {
                    // Ids follow the current count of fontIds, so the first embedded font gets 0,
                    // the next 1, and so on.
                    int fontId = fontIds.Count;
                    WriteFont(glyph.Label, fontId, file.Data, string.Concat(group.Select(item => item.Text)), glyph.IsLocked, glyph.IsHidden, glyphSource);
                    lineIndex += 1;
                    fontIds[group.Key] = fontId;
                    fontSources[group.Key] = glyphSource;
                    continue;
                }
            }
            unresolved.Add(group);
        }
        if (glyphs.Count > 0)
        {
            // The fallback carries every character of the text, since after a FreeType timeout all
            // text is written with it; the registered flag is set only once it is registered.
            RegisterFallbackFont(glyphs);
            // Without a registered fallback, unresolved keys get no entry in fontIds, so
            // WriteText's lookup for them throws.
            foreach (IGrouping<string, Glyph> group in unresolved.Where(group => UiConstants.IsFallbackFontRegistered()))
            {
                fontIds[group.Key] = UiConstants.FallbackFontId;
                fontSources[group.Key] = fontSources[UiConstants.FallbackFontKey];
            }
        }
    }

    /// <summary>
    /// Returns the id of the image, writing it once: the hash is taken from the original bytes, so
    /// the same input returns the earlier id even if it was converted.
    /// </summary>
    private int RegisterImage(byte[] imageData)
    {
        string hash = Hashing.ComputeMd5Base64(imageData);
        int existingId;
        if (imageIds.TryGetValue(hash, out existingId))
        {
            return existingId;
        }
        byte[] converted = null;
        using (MemoryStream stream = new MemoryStream(imageData))
        {
            try
            {
                // Supported formats are kept as is and unsupported ones are re-encoded; a failure
                // leaves converted null for the PNG attempt below.
                converted = !ImageProcessor.IsUnsupportedFormat(stream) ? imageData : ImageProcessor.ReencodeImage(stream);
            }
            catch (Exception ex)
            {
                GetLogger()?.Invoke(MethodBase.GetCurrentMethod(), StringTable.kjf(1874178098) + ex.ToString().Replace(StringTable.kjf(1874153416), StringTable.kjf(1874120541)));
            }
            try
            {
                if (converted == null)
                {
                    converted = ImageConverter.ToPngBytes(stream);
                }
            }
            catch (Exception ex2)
            {
                GetLogger()?.Invoke(MethodBase.GetCurrentMethod(), StringTable.kjf(1874153469) + ex2.ToString().Replace(StringTable.kjf(1874153416), StringTable.kjf(1874120541)));
            }
            // If both conversions fail, an image embedded in the assembly is written in its place
            // and the substitution is logged.
            if (converted == null)
            {
                using (Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(StringTable.kjf(1874153362)))
                {
                    MemoryStream memoryStream = new MemoryStream();
                    manifestResourceStream.CopyTo(memoryStream);
                    converted = memoryStream.ToArray();
                }
                GetLogger()?.Invoke(MethodBase.GetCurrentMethod(), StringTable.kjf(1874153307));
            }

            imageData = converted;
        }
        // The image id is appended, so each image gets its own file even when options.source is set.
        string fileName = (GetOptions().source ?? Path.GetRandomFileName()) + nextImageId.ToString();
        string imagePath = Path.Combine(GetOptions().path, fileName);
        File.WriteAllBytes(imagePath, imageData);
        int imageId = nextImageId;
        // The image line is inserted at lineIndex like font lines, then the hash, position and
        // next id all advance together.
        writer.Stash().AppendText(StringTable.kjf(1874153336)).AppendInt(imageId).AppendText(imagePath).InsertLine(lineIndex).Restore();
        imageIds.Add(hash, nextImageId);
        lineIndex++;
        nextImageId++;
        return imageId;
    }

    /// <summary>
    /// Channels from 0 to 1 are scaled by 255 and truncated, e.g. (1, 0.5, 0) with alpha 1 gives
    /// 0xFFFF7F00; the alpha shift fills the sign bit, so opaque colours are negative ints.
    /// </summary>
    private static int ToArgb(Vector32 color, double alpha)
    {
        int red = (int)(color.X * 255.0);
        int green = (int)(color.Y * 255.0);
        int blue = (int)(color.Z * 255.0);
        int alphaValue = (int)(alpha * 255.0);
        int argb = (red << 16) + (green << 8) + blue + (alphaValue << 24);
        return argb;
    }

    /// <summary>
    /// The inverse of ToArgb for the colour channels only; alpha is dropped, e.g. 0xFF336699 gives
    /// (0.2, 0.4, 0.6).
    /// </summary>
    private static Vector32 FromArgb(int color)
    {
        double blue = (double)(color & 0xFF);
        double green = (double)((color >> 8) & 0xFF);
        double red = (double)((color >> 16) & 0xFF);
        return new Vector32(red / 255.0, green / 255.0, blue / 255.0);
    }

    /// <summary>
    /// Writes a group line with its id, matrix and clip flag, and marks a page as open, so segments
    /// may follow and BeginPage throws until EndPage.
    /// </summary>
    public void BeginGroup(uint groupId,
                           Matrix2D transform,
                           bool isClipped)
    {
        writer.AppendText(StringTable.kjf(1874153322)).AppendUInt(groupId).AppendMatrix(transform).AppendBool(isClipped).EndLine();
        isPageOpen = true;
    }

    /// <summary>
    /// Segments are only valid inside a page or group; an AddSegment call outside one throws before
    /// anything is written.
    /// </summary>
    public void AddSegment(Vector2 start, Vector2 end)
    {
        if (!isPageOpen)
        {
            throw new InvalidOperationException(StringTable.kjf(1874153244));
        }
        writer.AppendText(StringTable.kjf(1874153258)).AppendVector(start).AppendVector(end).EndLine();
    }

    /// <summary>
    /// Only one page may be open; the viewport is shifted by its whole-millimetre origin, and that
    /// origin times the user unit is saved as this page's X and Y properties.
    /// </summary>
    public void BeginPage(ViewportState viewport)
    {
        if (isPageOpen)
        {
            throw new InvalidOperationException(StringTable.kjf(1874153171));
        }
        // The revision is read before Translate, while the transform is read after it, so the
        // written matrix includes the shift.
        int revision = viewport.Revision;
        double originX = MathUtilities.ThousandthsToMillimetres(viewport.MinCorner.X);
        double originY = MathUtilities.ThousandthsToMillimetres(viewport.MinCorner.Y);
        // Truncate rounds toward zero, e.g. a corner of 12345 thousandths becomes 12.345 and then
        // 12, and -3.7 becomes -3.
        Vector2 origin = new Vector2(Math.Truncate(originX), Math.Truncate(originY));
        Vector2 offset = new Vector2(MathUtilities.MetresToPoints(origin.X), MathUtilities.MetresToPoints(origin.Y));
        viewport.Translate(-offset);
        Matrix2D transform = viewport.Transform;
        Vector2 panelMin = Vector2.Zero();
        Vector2 panelMax = Vector2.Zero();
        bool hasPanel = viewport.Panel != null;
        if (hasPanel)
        {
            panelMin = viewport.Panel.Min;
            panelMax = viewport.Panel.Max;
        }
        // The offset property is the whole origin times the user unit, cast to int, e.g. 12 times
        // 2.5 gives 30.
        int offsetX = (int)(origin.X * this.GetSettings().GetUserUnit());
        int offsetY = (int)(origin.Y * this.GetSettings().GetUserUnit());
        // Dictionary.Add throws if the same page number is used twice, so pageNumber is advanced
        // after each page's keys are added.
        this.properties.Add(string.Format(StringTable.kjf(1874153204), (object)this.pageNumber), offsetX.ToString());
        this.properties.Add(string.Format(StringTable.kjf(1874153118), (object)this.pageNumber), offsetY.ToString());
        this.pageNumber++;
        this.writer.AppendText(StringTable.kjf(1874153096)).AppendVector(viewport.MinCorner).AppendVector(viewport.MaxCorner).AppendInt(revision).AppendDouble(this.GetSettings().GetUserUnit())
            .AppendMatrix(transform).AppendBool(hasPanel).AppendVector(panelMin).AppendVector(panelMax).EndLine();
        this.isPageOpen = true;
    }

    /// <summary>
    /// Writes the end-of-page line; a call with no page or group open throws.
    /// </summary>
    public void EndPage()
    {
        if (!isPageOpen)
        {
            throw new InvalidOperationException(StringTable.kjf(1874153146));
        }
        writer.AppendText(StringTable.kjf(1874153122)).EndLine();
        isPageOpen = false;
    }

    /// <summary>
    /// Closes any open page, optionally clears the writer and writes a header line, then appends
    /// one line with all properties, and returns every line the writer holds.
    /// </summary>
    public List<string> BuildOutput(bool restart)
    {
        if (isPageOpen)
        {
            EndPage();
        }
        if (restart)
        {
            writer.Reset().AppendText(StringTable.kjf(1874153044)).EndLine();
        }
        // Settings properties whose keys already exist, such as a page offset, are skipped, so the
        // exporter's own values win and a second call adds nothing twice.
        foreach (var property in (GetSettings().GetProperties()).Where<KeyValuePair<string, string>>((Func<KeyValuePair<string, string>, bool>)IsNewProperty))
        {
            properties.Add(property.Key, property.Value);
        }
        writer.AppendText(StringTable.kjf(1874153032)).AppendMap(properties).EndLine();
        return writer.GetLines();
    }

    /// <summary>
    /// Draws one element by its type; groups and elliptic arcs recurse through this method, so
    /// their children get the same column check, transform and clip.
    /// </summary>
    public void RenderElement(ShapeBase element,
                              Matrix2D transform,
                              double scale,
                              List<DrawingIo.BlockRecord> blocks,
                              BoundingBox clip,
                              bool enforceMinWidth)
    {
        // The blocks list is used only for this range check: an element whose column is negative
        // or not below the count is skipped.
        if (element.Column < 0 || element.Column > blocks.Count() - 1)
        {
            return;
        }
        // Types are tested in this order, so an element matching more than one type takes the
        // first branch.
        if (element is ArcEntity arc)
        {
            WriteArc(arc, transform, clip);
        }
        else if (element is LineSegment line)
        {
            WriteLine(line, transform);
        }
        else if (element is Mesh2 mesh)
        {
            WriteMesh(mesh, transform, scale, enforceMinWidth);
        }
        else if (element is Glyph glyph)
        {
            WriteText(glyph, transform, scale, clip);
        }
        else if (element is LinkAnnotation link)
        {
            WriteLink(link, transform, scale);
        }
        else if (element is ElementGroup group)
        {
            foreach (ShapeBase child in group.Children)
            {
                RenderElement(child, transform, scale, blocks, clip, enforceMinWidth);
            }
        }
        else if (element is EllipticArc ellipticArc)
        {
            List<Vector2> points = new List<Vector2> { };
            List<int> rows = new List<int> { };
            // Tessellation yields points in pairs, each with a colour row, and each pair becomes
            // its own segment with the arc's column, e.g. four points give two segments.
            ellipticArc.Tessellate(ref points, ref rows, new BoundingBox());
            for (int index = 0; index < points.Count; index += 2)
            {
                LineSegment segment = new LineSegment(points[index], points[index + 1], rows[index], ellipticArc.Column);
                RenderElement(segment, transform, scale, blocks, clip, enforceMinWidth);
            }
        }
        writer.Reset();
    }

    /// <summary>
    /// Writes a link line unless the action is 0 or the origin is invalid; a GoTo link also needs a
    /// valid destination, and other actions write a zero destination.
    /// </summary>
    private void WriteLink(LinkAnnotation link, Matrix2D transform, double scale)
    {
        if (link != null)
        {
            if (link.Action != 0)
            {
                if (!GeometryHelpers.IsInvalidPoint(link.Origin))
                {
                    Vector2 origin = transform.Transform(link.Origin);
                    Vector2 destination = Vector2.Zero();
                    if (link.Action == LinkAnnotation.LinkActionType.GoTo)
                    {
                        if (GeometryHelpers.IsInvalidPoint(link.Destination))
                        {
                            return;
                        }
                        destination = transform.Transform(link.Destination);
                    }
                    string target = link.Target;
                    int pageIndex = -1;

                    switch (link.Action)
                    {
                        // GoTo keeps the whole target text and only reads a page number from it.
                        case LinkAnnotation.LinkActionType.GoTo:
                            pageIndex = ParsePageTarget(target, out _);
                            break;
                        // Remote and embedded links drop the page prefix, e.g. "3/other" gives
                        // page 3 and target "other".
                        case LinkAnnotation.LinkActionType.RemoteGoTo:
                        case LinkAnnotation.LinkActionType.EmbeddedGoTo:
                            pageIndex = ParsePageTarget(target, out target);
                            break;
                    }

                    // Width and height are multiplied by the scale only; the transform moves the
                    // origin but does not rotate or shear the box.
                    writer.AppendText(StringTable.kjf(1874153071)).AppendInt(0).AppendVector(origin).AppendDouble(link.Width * scale).AppendDouble(link.Height * scale).AppendText(target)
                        .AppendInt((int)link.Action).AppendVector(destination).AppendInt(pageIndex).EndLine();
                }
            }
        }
    }

    /// <summary>
    /// Reads the digits before the first slash as a page number and returns -1, with the remainder
    /// left as the whole target, when the target is empty, has no slash or starts with one.
    /// </summary>
    private static int ParsePageTarget(string target, out string remainder)
    {
        remainder = target;
        if (string.IsNullOrEmpty(target))
        {
            return -1;
        }
        int separator = target.IndexOf('/');
        if (separator <= 0)
        {
            return -1;
        }
        // NumberStyles.None allows no sign or white space, so "-1/x" and " 2/x" both give -1.
        if (!int.TryParse(target.Substring(0, separator), NumberStyles.None, CultureInfo.InvariantCulture,
                out int page))
        {
            return -1;
        }
        remainder = target.Substring(separator + 1);
        return page;
    }

    private void WriteArc(ArcEntity arc,
                          Matrix2D transform,
                          BoundingBox clip)
    {
        if (arc != null)
        {
            if (!GeometryHelpers.IsInvalidPoint(arc.Start) && !GeometryHelpers.IsInvalidPoint(arc.Center) && !GeometryHelpers.IsInvalidPoint(arc.End))
            {
                // With the override enabled, every arc uses the override colour at full alpha;
                // otherwise the arc's row value is used, made opaque when its alpha byte is zero.
                int color = (GetSettings().IsEnabled()) ? ToArgb(GetSettings().GetOverrideColor(), 1.0) : EnsureOpaque(arc.Row);
                double lineWidth = GetSettings().GetLineWidth();
                bool isArc = true;
                Vector2 start = transform.Transform(arc.Start);
                Vector2 end = transform.Transform(arc.End);
                Vector2 center = transform.Transform(arc.Center);
                // Arcs are not split: the whole arc is dropped unless its start, end and centre
                // all lie inside the clip, while lines are never clipped.
                if (clip != null)
                {
                    if (!clip.Contains(start) || !clip.Contains(end) || !clip.Contains(center))
                    {
                        return;
                    }
                }
                writer.AppendText(StringTable.kjf(1874152987)).AppendInt(color).AppendDouble(lineWidth).AppendBool(isArc).AppendVector(start).AppendVector(end).AppendVector(center).EndLine();
            }
        }
    }

    private void WriteLine(LineSegment line, Matrix2D transform)
    {
        if (line != null)
        {
            if (!GeometryHelpers.IsInvalidPoint(line.StartPoint) && !GeometryHelpers.IsInvalidPoint(line.EndPoint))
            {
                int color = (GetSettings().IsEnabled()) ? ToArgb(GetSettings().GetOverrideColor(), 1.0) : EnsureOpaque(line.Row);
                double lineWidth = GetSettings().GetLineWidth();
                bool isArc = false;
                Vector2 start = transform.Transform(line.StartPoint);
                Vector2 end = transform.Transform(line.EndPoint);
                writer.AppendText(StringTable.kjf(1874152977)).AppendInt(color).AppendDouble(lineWidth).AppendBool(isArc).AppendVector(start).AppendVector(end).EndLine();
            }
        }
    }

    /// <summary>
    /// Walks directed edges into vertex chains by following the first unused outgoing edge from the
    /// current end, starting a new chain from any remaining edge when it gets stuck.
    /// </summary>
    private static List<List<Vector2>> BuildLoops(IReadOnlyList<Vector2> vertices,
                                                  ICollection<ValueTuple<int, int>> edges)
    {
        if (edges.Count == 0)
        {
            return new List<List<Vector2>> { };
        }
        // Outgoing targets are grouped by start vertex, and entries are removed as edges are used,
        // so an empty map means every edge has been walked.
        Dictionary<int, List<int>> adjacency = edges
            .GroupBy((ValueTuple<int, int> edge) => {
                return edge.Item1;
            })
            .ToDictionary((IGrouping<int, ValueTuple<int, int>> group) => {
                return group.Key;
            }, (IGrouping<int, ValueTuple<int, int>> group) => {
                return group.Select((ValueTuple<int, int> edge) => {
                    return edge.Item2;
                }).ToList();
            });
        List<List<Vector2>> loops = new List<List<Vector2>> { };
        List<Vector2> loop = new List<Vector2> { };
        ValueTuple<int, int> current = edges.First();
        adjacency[current.Item1].Remove(current.Item2);
        if (!adjacency[current.Item1].Any())
        {
            adjacency.Remove(current.Item1);
        }
        loop.Add(vertices[current.Item1]);
        loop.Add(vertices[current.Item2]);
        bool done = false;
        // For triangles (0,1,2) and (0,2,3), the walk gives one loop 0,1,2,0,2,3,0, with the
        // shared edge traversed in both directions.
        while (!done)
        {
            int from = current.Item2;
            List<int> targets;
            if (adjacency.TryGetValue(from, out targets) && targets.Any())
            {
                int next = targets[0];
                targets.Remove(next);
                if (!targets.Any())
                {
                    adjacency.Remove(from);
                }
                current = new ValueTuple<int, int>(from, next);
                loop.Add(vertices[next]);
            }
            else
            {
                // A chain whose last vertex differs from its first is reported on the console but
                // still kept as a loop.
                if (loop[0] != loop[loop.Count - 1])
                {
                    Console.WriteLine(StringTable.kjf(1874152966));
                }
                loops.Add(loop);
                loop = new List<Vector2> { };
                if (adjacency.Count > 0)
                {
                    KeyValuePair<int, List<int>> start = adjacency.First();
                    current = new ValueTuple<int, int>(start.Key, start.Value[0]);
                    loop.Add(vertices[current.Item1]);
                    loop.Add(vertices[current.Item2]);
                    adjacency[current.Item1].Remove(current.Item2);
                    if (!adjacency[current.Item1].Any())
                    {
                        adjacency.Remove(current.Item1);
                    }
                }
                else
                {
                    done = true;
                }
            }
        }
        return loops;
    }

    /// <summary>
    /// Turns each triangle into its three directed edges, chains them into loops, removes exact
    /// duplicate loops and erodes the rings before returning point lists.
    /// </summary>
    private static List<List<Vector2>> BuildOutlines(List<Vector2> vertices,
                                                     List<int> triangles)
    {
        if (!triangles.Any())
        {
            return new List<List<Vector2>> { };
        }
        List<ValueTuple<int, int>> edges = new List<ValueTuple<int, int>> { };
        // Triangles are read three indices at a time; with a count that is not a multiple of three
        // the leftover indices are ignored, e.g. seven indices give two triangles.
        for (int index = 0; index < triangles.Count - 2; index += 3)
        {
            ValueTuple<int, int> first = new ValueTuple<int, int>(triangles[index], triangles[index + 1]);
            ValueTuple<int, int> second = new ValueTuple<int, int>(triangles[index + 1], triangles[index + 2]);
            ValueTuple<int, int> third = new ValueTuple<int, int>(triangles[index + 2], triangles[index]);
            edges.Add(first);
            edges.Add(second);
            edges.Add(third);
        }
        PolygonSet polygons = new PolygonSet(RemoveDuplicateLoops(BuildLoops(vertices, edges)));
        return polygons.ErodeRings(8).ToNestedPoints();
    }

    /// <summary>
    /// Loops are bucketed by the sum of X plus Y over all points, and a loop is dropped only if its
    /// bucket already holds one with the same points in the same order.
    /// </summary>
    private static List<List<Vector2>> RemoveDuplicateLoops(List<List<Vector2>> loops)
    {
        PathGroup group = default(PathGroup);
        Dictionary<double, List<List<Vector2>>> loopsBySum = new Dictionary<double, List<List<Vector2>>> { };
        using (List<List<Vector2>>.Enumerator enumerator = loops.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                group = new PathGroup();
                List<List<Vector2>> existing;
                group.Path = enumerator.Current;
                List<Vector2> points = group.Path;
                Func<Vector2, double> pointSum = (Vector2 point) => {
                    return point.X + point.Y;
                };
                // Only the same points in the same order count as duplicates; the same ring from a
                // different start point or in reverse is kept.
                double sum = points.Select(pointSum).Sum();
                if (!loopsBySum.TryGetValue(sum, out existing))
                {
                    loopsBySum[sum] = new List<List<Vector2>> { group.Path };
                }
                else if (!existing.Any(group.IsSamePath))
                {
                    loopsBySum[sum].Add(group.Path);
                }
            }
        }
        // The result is flattened bucket by bucket, so it need not keep the input order of loops.
        return loopsBySum.Values.SelectMany((List<List<Vector2>> list) => {
            return list;
        }).ToList();
    }

    private void WriteMesh(Mesh2 mesh,
                           Matrix2D transform,
                           double scale,
                           bool enforceMinWidth)
    {
        if (mesh != null)
        {
            Vector2 uv0 = Vector2.Zero();
            Vector2 uv1 = Vector2.Zero();
            Vector2 uv2 = Vector2.Zero();
            Vector2 corner0 = Vector2.Zero();
            Vector2 corner1 = Vector2.Zero();
            Vector2 corner2 = Vector2.Zero();
            List<List<Vector2>> outlines = new List<List<Vector2>>();
            // Fill comes from the mesh's group value and stroke from its row value, each made
            // opaque when its alpha byte is zero.
            int fillColor = EnsureOpaque(mesh.Group);
            int strokeColor = EnsureOpaque(mesh.Row);
            if (GetSettings().IsEnabled())
            {
                if (mesh.Triangles.Count == 0)
                {
                    strokeColor = ToArgb(GetSettings().GetOverrideColor(), 1.0);
                }
            }
            // For filled meshes under the override, && binds before ||: an override with all
            // channels below 1, or a near-white fill, gives the fill's grey level.
            if (GetSettings().IsEnabled() && mesh.Triangles.Count > 0)
            {
                double alpha = 1.0;
                Vector32 fill = FromArgb(fillColor);
                double grey = (fill.X + fill.Y + fill.Z) / 3.0;
                Vector32 target = default(Vector32);
                if (GetSettings().GetOverrideColor().X < 1.0 && GetSettings().GetOverrideColor().Y < 1.0 && GetSettings().GetOverrideColor().Z < 1.0
                    || grey > 0.999)
                {
                    // E.g. fill (0.2, 0.4, 0.6) and override (0.5, 0.5, 0.5) give grey 0.4 and
                    // colour 0xFF666666 for both fill and stroke.
                    target = new Vector32(grey, grey, grey);
                }
                else if (grey < 0.001 && fill == FromArgb(strokeColor))
                {
                    target = GetSettings().GetOverrideColor();
                }
                else
                {
                    // E.g. override (1, 0, 0) with a mid-grey fill reaches this branch, so fill
                    // and stroke get alpha 0.
                    target = GetSettings().GetOverrideColor();
                    alpha = 0.0;
                }
                fillColor = ToArgb(target, alpha);
                strokeColor = ToArgb(target, alpha);
            }
            // For example, line width 0.5 and user unit 2 give a minimum of 0.25.
            double width = mesh.Width * scale;
            // With enforceMinWidth, widths below line width divided by the user unit are raised
            // to that value.
            if (enforceMinWidth && width < GetSettings().GetLineWidth() / GetSettings().GetUserUnit())
            {
                width = GetSettings().GetLineWidth() / GetSettings().GetUserUnit();
            }
            bool isEnabled = mesh.IsEnabled;
            int imageId;
            if (mesh.Payload != null)
            {
                imageId = RegisterImage(mesh.Payload);
            }
            else
            {
                imageId = -1;
            }
            // Vertices are transformed before outlines and texture corners are built, so both are
            // in page space, while the edge indices are written unchanged.
            List<Vector2> points = mesh.Vertices.ConvertAll<Vector2>(transform.Transform);
            List<int> edges = mesh.Edges;
            outlines = BuildOutlines(points, mesh.Triangles);
            if (imageId >= 0)
            {
                List<Vector2> anchors = mesh.Anchors.Select((Vector2 anchor) => {
                    // The anchor's Y is flipped as 1 minus Y, e.g. (0.2, 0.3) becomes (0.2, 0.7).
                    return new Vector2(anchor.X, 1.0 - anchor.Y);
                }).ToList();
                // The first triangle's anchors and corners define the image mapping; without
                // anchors the unit triangle is stretched over the bounding box, whose Min and Max
                // need at least one vertex.
                if (anchors.Count > 0 && mesh.Triangles.Count >= 3)
                {
                    uv0 = anchors[mesh.Triangles[0]];
                    uv1 = anchors[mesh.Triangles[1]];
                    uv2 = anchors[mesh.Triangles[2]];
                    corner0 = points[mesh.Triangles[0]];
                    corner1 = points[mesh.Triangles[1]];
                    corner2 = points[mesh.Triangles[2]];
                }
                else
                {
                    uv0 = new Vector2(0.0, 0.0);
                    uv1 = new Vector2(1.0, 0.0);
                    uv2 = new Vector2(0.0, 1.0);
                    Vector2 min = new Vector2(points.Min((Vector2 point) => {
                        return point.X;
                    }), points.Min((Vector2 point) => {
                        return point.Y;
                    }));
                    Vector2 max = new Vector2(points.Max((Vector2 point) => {
                        return point.X;
                    }), points.Max((Vector2 point) => {
                        return point.Y;
                    }));
                    corner0 = new Vector2(min.X, min.Y);
                    corner1 = new Vector2(max.X, min.Y);
                    corner2 = new Vector2(min.X, max.Y);
                }
            }
            // Repeat maps to 2, Mirror to 1, and Clamp and any other value to 0.
            int wrapMode = MapWrapMode(mesh.Closure);
            writer.AppendText(StringTable.kjf(1874181917)).AppendInt(strokeColor).AppendDouble(width).AppendBool(isEnabled).AppendInt(imageId).AppendVector(uv0).AppendVector(uv1)
                .AppendVector(uv2).AppendVector(corner0).AppendVector(corner1).AppendVector(corner2).AppendInt(fillColor).AppendList(points).AppendList(edges).AppendList(outlines).AppendInt(wrapMode).EndLine();
        }
    }

    private void WriteText(Glyph glyph,
                           Matrix2D transform,
                           double scale,
                           BoundingBox clip)
    {
        try
        {
            if (glyph != null)
            {
                // Text that is empty or only white space writes nothing.
                if (!GeometryHelpers.IsInvalidPoint(glyph.Position) && !string.IsNullOrEmpty(glyph.Text.Trim()))
                {
                    Vector2 position = transform.Transform(glyph.Position);
                    if (!GeometryHelpers.IsInvalidPoint(position))
                    {
                        // The size combines the glyph size, the text scale setting and the render
                        // scale; the fixed textScale factor comes later.
                        double size = glyph.Size * GetSettings().GetTextScale() * scale;
                        string fontKey = GetFontKey(glyph);
                        // The fontIds indexer throws for a key that RegisterFonts did not add.
                        int fontId = fontIds[fontKey];
                        IStreamReader reader;
                        if (fontSources.TryGetValue(fontKey, out reader))
                        {
                            double textWidth = MathUtilities.MeasureTextWidth(reader, size, glyph.Text);
                            double lineHeight = MathUtilities.MeasureLineHeight(reader, size, glyph.Text);
                            // Only left-anchored text is clip tested, and only when a glyph source
                            // exists: all four corners of the measured box must be inside,
                            // otherwise the text is dropped.
                            if (clip != null && glyph.Anchor == Glyph.TextAlign.Left)
                            {
                                Vector2[] corners = new Vector2[4]
                                {
                                    new Vector2(position.X, position.Y),
                                    new Vector2(position.X, position.Y + lineHeight),
                                    new Vector2(position.X + textWidth, position.Y),
                                    new Vector2(position.X + textWidth, position.Y + lineHeight)
                                };
                                foreach (Vector2 corner in corners)
                                {
                                    if (!clip.Contains(corner))
                                    {
                                        return;
                                    }
                                }
                            }
                        }
                        size = size * textScale;
                        // Text whose final size falls below 0.001 writes nothing.
                        if (size >= 0.001)
                        {
                            int color = (GetSettings().IsEnabled()) ? ToArgb(GetSettings().GetOverrideColor(), 1.0) : EnsureOpaque(glyph.Row);
                            // Left maps to 0, Center to 1 and Right to 2; any other anchor also
                            // writes 0.
                            int alignment = 0;
                            if (glyph.Anchor != Glyph.TextAlign.Left)
                            {
                                if (glyph.Anchor == Glyph.TextAlign.Center)
                                {
                                    alignment = 1;
                                }
                                else if (glyph.Anchor == Glyph.TextAlign.Right)
                                {
                                    alignment = 2;
                                }
                            }
                            // The rotation is converted from radians to degrees, e.g. π/2 becomes
                            // 90.
                            double rotation = glyph.Rotation * (180.0 / Math.PI);
                            double advance = glyph.Advance;
                            double shear = glyph.Shear;
                            double slant = glyph.Slant;
                            string text = glyph.Text;
                            bool isLocked = glyph.IsLocked;
                            bool isHidden = glyph.IsHidden;
                            bool usesCodes = glyph.UsesCodes;
                            bool isClosed = glyph.IsClosed;
                            List<ushort> codes = (glyph.Codes == null)
                                ? new List<ushort>()
                                : glyph.Codes.Select((int code) => {
                                    return (ushort)code;
                                }).ToList();
                            // The text is shifted with the same mapping used when the font was
                            // registered with private-use codes, so characters match the written
                            // code list.
                            if (privateUseFonts.Contains(fontId))
                            {
                                text = ShiftToPrivateUse(text);
                            }
                            // Each outline contour is passed through the same transform as the
                            // position; a glyph with no outline writes an empty list.
                            List<List<Vector2>> outline = glyph.Outline?.Contours ?? new List<List<Vector2>>();
                            for (int index = 0; index < outline.Count; index++)
                            {
                                outline[index] = outline[index].ConvertAll<Vector2>(transform.Transform);
                            }
                            writer.AppendText(StringTable.kjf(1874153005)).AppendInt(color).AppendInt(useFallbackFont ? UiConstants.FallbackFontId : fontId).AppendVector(position)
                                .AppendInt(alignment).AppendDouble(rotation).AppendDouble(size).AppendDouble(advance).AppendDouble(shear).AppendDouble(slant).AppendText(text).AppendBool(isLocked)
                                .AppendBool(isHidden).AppendBool(usesCodes).AppendBool(isClosed).AppendList(codes).AppendList(outline).EndLine();
                        }
                    }
                }
            }
        }
        catch (SharpFont.FreeTypeException ex) when (ex.Error == SharpFont.Error.ExecutionTooLong)
        {
            // A FreeType timeout turns on the fallback font only while the registered flag is set,
            // and is rethrown in every case so the caller can retry.
            if (UiConstants.IsFallbackFontRegistered())
            {
                GetLogger()?.Invoke(MethodBase.GetCurrentMethod(), StringTable.kjf(1874152994));
                useFallbackFont = true;
            }
            throw;
        }
    }

    /// <summary>
    /// Runs the external tool with the quoted arguments and waits for it to finish, then throws a
    /// mapped error or a general error for a non-zero exit code; it returns the argument string.
    /// </summary>
    private static string RunTool(string[] arguments)
    {
        ProcessStartInfo startInfo = new ProcessStartInfo();
        startInfo.CreateNoWindow = true;
        foreach (string argument in arguments)
        {
            startInfo.Arguments = startInfo.Arguments + StringTable.kjf(1874170305) + argument + StringTable.kjf(1874152841);
        }
        if (GetToolPath() != null)
        {
            startInfo.FileName = GetToolPath();
        }
        else
        {
            string folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            startInfo.FileName = Path.Combine(folder, StringTable.kjf(1874178233), StringTable.kjf(1874152832));
        }
        using (Process process = new Process())
        {
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardError = true;
            startInfo.RedirectStandardOutput = true;
            process.StartInfo = startInfo;
            process.Start();
            // Standard output is read in the background while standard error is read to the end,
            // so a full output pipe cannot block the tool.
            var outputTask = process.StandardOutput.ReadToEndAsync();
            string errorOutput = process.StandardError.ReadToEnd();
            string output = outputTask.Result;
            // The wait limit is 600000 ms, i.e. ten minutes, after both streams have been read to
            // the end.
            if (!process.WaitForExit(600000))
            {
                throw new ConstantsHolder();
            }
            // A side file named after the second argument must exist, since ReadAllText throws
            // otherwise; if it holds a number, that line of the command file is quoted in errors.
            string lineText = File.ReadAllText(arguments[1] + StringTable.kjf(1874152874));
            string failedLine = string.Empty;
            int lineNumber;
            if (int.TryParse(lineText, out lineNumber))
            {
                // Line numbers count from one, e.g. 5 skips four lines; past the end,
                // FirstOrDefault gives null.
                failedLine = File.ReadLines(arguments[1]).Skip(lineNumber - 1).FirstOrDefault();
            }
            // The factory may return a specific error for the exit code and output, which is
            // thrown before the general non-zero check.
            ConstantsBase error = ErrorFactory.Create(process.ExitCode, errorOutput, output, failedLine);
            if (error != null)
            {
                throw error;
            }
            if (process.ExitCode != 0)
            {
                throw new ExportException2(string.Format(StringTable.kjf(1874152797), new object[]
                {
                    process.ExitCode,
                    errorOutput,
                    output,
                    startInfo.FileName,
                    startInfo.Arguments,
                    failedLine
                }));
            }
        }
        return startInfo.Arguments;
    }

    /// <summary>
    /// Writes the content plus a fixed suffix as UTF-8, replacing any existing file, and returns
    /// the full path.
    /// </summary>
    private static string WriteTextFile(string fileName,
                                        string content,
                                        string folder)
    {
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(content + StringTable.kjf(1874178729));
        string filePath = Path.Combine(folder, fileName);
        File.WriteAllBytes(filePath, bytes);
        return filePath;
    }

    /// <summary>
    /// Append mode creates the file if needed or adds to its end, so commands from an earlier call
    /// stay in place; each line ends with Environment.NewLine.
    /// </summary>
    private static string AppendLines(string fileName,
                                      List<string> lines,
                                      string folder)
    {
        string text = Path.Combine(folder, fileName);
        using (FileStream fileStream = new FileStream(text, FileMode.Append))
        {
            foreach (string line in lines)
            {
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(line + Environment.NewLine);
                fileStream.Write(bytes, 0, bytes.Length);
            }
        }
        return text;
    }

    /// <summary>
    /// Builds the final lines, writes the name, command and target files into the scratch folder,
    /// and runs the tool to produce the archive in the data folder.
    /// </summary>
    public List<string> CreateArchive(bool restart)
    {
        List<string> lines = BuildOutput(restart);
        DateTime now = DateTime.Now;
        DateTime localTime = now.ToLocalTime();
        string archivePath = Path.Combine(GetDataFolder(), string.Format(StringTable.kjf(1874152655), new object[]
        {
            localTime.Year,
            localTime.Month,
            localTime.Day,
            localTime.ToShortTimeString().Replace(':', '.'),
            Path.GetFileNameWithoutExtension(GetOptions().name)
        }));
        string namePath = WriteTextFile(StringTable.kjf(1874152692), Path.ChangeExtension(GetOptions().name, StringTable.kjf(1874095767)),
            GetOptions().path);
        string commandsPath = AppendLines(StringTable.kjf(1874152678), lines, GetOptions().path);
        string targetPath = WriteTextFile(StringTable.kjf(1874152599), archivePath, GetOptions().path);
        // The scratch folder with its fonts, images and text files is deleted even when the tool
        // throws, so this instance cannot write files again.
        try
        {
            RunTool(new string[] { StringTable.kjf(1874152586), commandsPath, namePath, targetPath });
        }
        finally
        {
            Directory.Delete(GetOptions().path, true);
            isCompleted = true;
        }
        return lines;
    }

    /// <summary>
    /// A property is new only if its key is not yet in the exporter's own map, which includes page
    /// offsets and earlier merges.
    /// </summary>
    private bool IsNewProperty(KeyValuePair<string, string> property)
    {
        return !properties.ContainsKey(property.Key);
    }

    internal static int MapWrapMode(Mesh2.ClosureKind closure)
    {
        switch (closure)
        {
            case Mesh2.ClosureKind.Repeat:
                return 2;
            case Mesh2.ClosureKind.Clamp:
                return 0;
            case Mesh2.ClosureKind.Mirror:
                return 1;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Wraps one loop so its IsSamePath method can be passed as a predicate that compares another
    /// loop point by point in order.
    /// </summary>
    private sealed class PathGroup
    {
        public List<Vector2> Path;

        internal bool IsSamePath(List<Vector2> other)
        {
            return Enumerable.SequenceEqual<Vector2>(other, Path);
        }
    }
}
