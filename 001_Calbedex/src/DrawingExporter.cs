using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using SharpFont;

/// <summary>
/// Writes the elements of a drawing view as command rows to a data file and runs the external
/// conversion tool on that file.
/// </summary>
internal sealed class DrawingExporter
{
  /// <summary>
  /// Settings that control this exporter.
  /// </summary>
  private readonly ConnectionSettings settings;

  /// <summary>
  /// A flag telling if the export has been run.
  /// </summary>
  private bool isExported;

  private readonly ViewSettings2 viewSettings;

  /// <summary>
  /// The path to the conversion tool executable.
  /// </summary>
  private static string toolPath;

  /// <summary>
  /// The directory where the exported documents are placed.
  /// </summary>
  private static string dataFolder;

  /// <summary>
  /// The function that is called when data must be written to the log.
  /// </summary>
  private static Action<MethodBase, string> logger;

  /// <summary>
  /// Image IDs start at 0. DrawOutline writes -1 for an outline without an image.
  /// </summary>
  private int nextImageId;
  /// <summary>
  /// Shared by layers and glyphs. DrawLine needs it set, BeginGlyph needs it clear, and EndGlyph
  /// clears it whichever one opened it.
  /// </summary>
  private bool inLayer;
  /// <summary>
  /// Row position at which font and image rows are inserted. LoadFallbackFont and AddImage advance
  /// it so that later inserts follow earlier ones.
  /// </summary>
  private int rowIndex;

  /// <summary>
  /// The statements that build up the data stream.
  /// </summary>
  private readonly RowWriter commands;

  /// <summary>
  /// Once set, FontKey maps every label to the fallback key and DrawText writes the fallback font
  /// ID.
  /// </summary>
  private bool fontFallbackActive;

  /// <summary>
  /// Dictionary mapping image hashes to image ID.
  /// </summary>
  private Dictionary<string, int> imageIds = new Dictionary<string, int>();

  /// <summary>
  /// Dictionary mapping font keys to the reader used to measure text.
  /// </summary>
  private Dictionary<string, IGeometryReader> fontReaders = new Dictionary<string, IGeometryReader>();

  /// <summary>
  /// Dictionary mapping font keys to font ID.
  /// </summary>
  private Dictionary<string, int> fontIds = new Dictionary<string, int>();

  /// <summary>
  /// Font IDs whose text must be shifted into the private use area.
  /// </summary>
  private HashSet<int> shiftedFonts = new HashSet<int>();

  private readonly BinaryMessageHandler messageHandler = new BinaryMessageHandler();

  /// <summary>
  /// Dictionary of text to replace by other text in the current view.
  /// </summary>
  private Dictionary<string, string> replacements = new Dictionary<string, string>();

  /// <summary>
  /// Fix to scale text to a certain DPI.
  /// </summary>
  private readonly double textScaleFix = 0.99088299933;

  private int glyphIndex = 1;


  /// <summary>
  /// Constructs an exporter instance.
  /// </summary>
  /// <param name="viewSettings_">The view settings.</param>
  /// <param name="settings_">The exporter settings.</param>
  internal DrawingExporter(ViewSettings2 viewSettings_, ConnectionSettings settings_)
  {
    settings = settings_;
    // Without a token a random name is used, so each exporter gets its own working folder.
    string rh = GetSettings().token;
    string v = rh ?? Path.GetRandomFileName();
    if (GetSettings().userName == null)
    {
      // The working folder is the user folder, or the system temp folder when none is set, plus a
      // fixed subfolder and the name above. The result replaces userName.
      GetSettings().userName = Path.Combine(Path.GetTempPath(), StringResolver.Resolve(539555562), v);
    }
    else
    {
      GetSettings().userName = Path.Combine(GetSettings().userName, StringResolver.Resolve(539555562), v);
    }

    // An existing folder is emptied only when useCache is set; otherwise its files are left in
    // place.
    if (Directory.Exists(GetSettings().userName) && GetSettings().useCache)
    {
      Directory.Delete(GetSettings().userName, true);
    }
    Directory.CreateDirectory(GetSettings().userName);

    viewSettings = viewSettings_;

    // The data folder is static, so once it is set it applies to every later exporter. The default
    // lies under the roaming application data folder.
    if (GetDataFolder() == null)
    {
      SetDataFolder(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringResolver.Resolve(539555544)));
    }
    Directory.CreateDirectory(GetDataFolder());

    commands = new RowWriter();
  }


  private ConnectionSettings GetSettings() => settings;

  private ViewSettings2 GetViewSettings() => viewSettings;



  private static string GetToolPath() => toolPath;
  internal static void SetToolPath(string i) => toolPath = i;

  private static string GetDataFolder() => dataFolder;
  internal static void SetDataFolder(string i) => dataFolder = i;

  private static Action<MethodBase, string> GetLogger() => logger;
  internal static void SetLogger(Action<MethodBase, string> i) => logger = i;

  /// <summary>
  /// Filters the rows collected so far.
  /// </summary>
  public void FlushCommands() => commands.FilterRows();


  /// <summary>
  /// Gives a color full opacity when it carries no alpha component.
  /// </summary>
  /// <param name="color">The color.</param>
  /// <returns>The color with an alpha component.</returns>
  private static int EnsureAlpha(int color)
  {
    // The shift is arithmetic, so any nonzero top byte counts as alpha. 0x00336699 has none and
    // becomes 0xFF336699, while 0x80336699 is returned unchanged.
    if ((color >> 24) != 0)
    {
      return color;
    }
    // The long literal is needed because 0xFF000000 does not fit in an int. The cast back gives a
    // negative int for opaque colors.
    return (int)(color | 0xFF000000L);
  }

  /// <summary>
  /// Moves every character of a string into the private use area.
  /// </summary>
  private static string ShiftToPrivateUse(string str) => new string(str.Select(c => (char)(c | 0xF000)).ToArray());

  /// <summary>
  /// Writes a font to the data stream file.
  /// </summary>
  /// <param name="fontName">The font's name.</param>
  /// <param name="fontId">The font ID.</param>
  /// <param name="fontData">The font as a byte buffer.</param>
  /// <param name="text">The characters to be drawn with the font.</param>
  /// <param name="primaryFlag">First option passed on to the tool.</param>
  /// <param name="secondaryFlag">Second option passed on to the tool.</param>
  /// <param name="face">The loaded font face.</param>
  private void RegisterFont(string fontName, int fontId, byte[] fontData, string text,
      bool primaryFlag, bool secondaryFlag, FreeTypeFace face)
  {
    bool hasSubset = false;
    uint faceIndex = 0;

    if (face != null)
    {
      faceIndex = (uint)face.GetFaceIndex();
      if (face.HasUnicodeCharmap())
      {
        // The characters are shifted before the codes below are built, so the tool receives the
        // shifted codes. shiftedFonts makes DrawText shift the text drawn with this font the same
        // way, e.g. 'A' (0x41) becomes 0xF041. The mapping is one-to-one only for codes below
        // 0x1000.
        text = ShiftToPrivateUse(text);
        shiftedFonts.Add(fontId);
        hasSubset = true;
      }
    }

    string filename = Path.Combine(GetSettings().userName, fontId.ToString() + StringResolver.Resolve(539548874));

    // Each distinct character is listed once, as a formatted 16-bit code.
    List<string> charCodes =
          new string(text.Distinct().ToArray()).Select(c => string.Format(StringResolver.Resolve(539555576), Convert.ToUInt16(c))).ToList();

    // Without font data no file is written, but the row still names the file path.
    if (CollectionHelpers.HasElements(fontData))
    {
      File.WriteAllBytes(filename, fontData);
    }

    commands.Stash().Append4(StringResolver.Resolve(539546917)).Append5(fontId).Append10(false).Append3(faceIndex)
        .Append4(filename).Append4(fontName).Append10(primaryFlag).Append10(secondaryFlag)
        .Append10(hasSubset).Append12(charCodes).InsertRow(rowIndex).Restore();
  }

  /// <summary>
  /// Builds the key under which a font is stored.
  /// </summary>
  private string FontKey(string tag, bool isFlipped, bool isReversed)
  {
    // While the fallback is active every label shares one key, so the lookups in DrawText reach
    // the entries stored by LoadFallbackFont.
    if (fontFallbackActive)
    {
      return AppSettings.FallbackFontKey;
    }
    // bool.ToString gives "True" or "False", so tag "A", flipped and not reversed, gives
    // "ATrueFalse".
    return tag + isFlipped.ToString() + isReversed.ToString();
  }

  private string FontKey(TextLabel label) => FontKey(label.Tag, label.IsFlipped, label.IsReversed);

  /// <summary>
  /// Loads the fallback font from the system font folder and writes it to the data stream file.
  /// </summary>
  /// <param name="labels">The labels whose characters the font must cover.</param>
  private void LoadFallbackFont(List<TextLabel> labels)
  {
    try
    {
      // This flag gates the switch to the fallback in DrawText. It is turned back on only after
      // the font is written, so a missing font file or a failure leaves it off.
      AppSettings.SetFallbackFontRegistered(false);
      string[] fontFiles = Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.Fonts));
      // Array.Find returns null when nothing matches, and File.Exists(null) is false, so nothing
      // is loaded in that case.
      string fontPath = Array.Find(fontFiles, file => file.EndsWith(AppSettings.FallbackFontFileSuffix));
      if (File.Exists(fontPath))
      {
        byte[] fontBuf = File.ReadAllBytes(fontPath);
        string fullPath = Path.Combine(GetSettings().userName, string.Format(StringResolver.Resolve(539555374), AppSettings.FallbackFontId));
        File.WriteAllBytes(fullPath, fontBuf);

        // The character set covers the text of every given label, since any of them may be drawn
        // with this font.
        List<string> charCodes = new string(labels.Select(label => label.Text).Aggregate(string.Empty, (all, text) => all + text)
            .Distinct().ToArray()).Select(c => string.Format(StringResolver.Resolve(539555576), Convert.ToUInt16(c))).ToList();

        FreeTypeFace face = (FreeTypeFace)messageHandler.LoadFont(fontBuf, FontFlags.None);
        // Stored under the key FontKey returns while the fallback is active, with the fixed ID
        // that DrawText then writes.
        fontReaders[AppSettings.FallbackFontKey] = (IGeometryReader)face;
        fontIds[AppSettings.FallbackFontKey] = AppSettings.FallbackFontId;

        commands.Stash().Append4(StringResolver.Resolve(539546917)).Append5(AppSettings.FallbackFontId).Append10(false).Append5(0)
            .Append4(fullPath).Append4(AppSettings.FallbackFontName).Append10(false).Append10(false)
            .Append10(false).Append12(charCodes).InsertRow(rowIndex).Restore();
        rowIndex++;
        AppSettings.SetFallbackFontRegistered(true);
      }
    }
    catch (Exception ex)
    {
      GetLogger()?.Invoke(MethodBase.GetCurrentMethod(), StringResolver.Resolve(539555360) + ex.Message);
    }
  }

  /// <summary>
  /// Writes an image to the data stream file once and returns its ID.
  /// </summary>
  /// <param name="imageData">The image as a byte buffer.</param>
  /// <returns>The image ID.</returns>
  private int AddImage(byte[] imageData)
  {
    // The hash is taken from the bytes as passed in, before any conversion, so the same source
    // image always maps to one ID.
    string hash = HashUtil.GetMd5Base64(imageData);
    if (imageIds.TryGetValue(hash, out int existingId))
    {
      return existingId;
    }

    using (MemoryStream imageStream = new MemoryStream(imageData))
    {
      byte[] imageBuf = null;

      try
      {
        // Order of attempts: the original bytes if supported, then re-encoding, then PNG
        // conversion, then the embedded resource. Each step runs only while no buffer exists yet,
        // and failures are logged before the next step is tried.
        if (!ThumbnailHelper.IsUnsupportedImage(imageStream))
        {
          imageBuf = imageData;
        }
        if (imageBuf == null)
        {
          imageBuf = ThumbnailHelper.ReencodeImage(imageStream);
        }
      }
      catch (Exception ex)
      {
        GetLogger()?.Invoke(MethodBase.GetCurrentMethod(), StringResolver.Resolve(539555427) + ex.ToString()?.Replace(StringResolver.Resolve(539555257), StringResolver.Resolve(539593483)));
      }

      try
      {
        if (imageBuf == null)
        {
          imageBuf = ImageConverter.ToPngBytes(imageStream);
        }
      }
      catch (Exception ex)
      {
        GetLogger()?.Invoke(MethodBase.GetCurrentMethod(), StringResolver.Resolve(539555246) + ex.ToString()?.Replace(StringResolver.Resolve(539555257), StringResolver.Resolve(539593483)));
      }

      // Last resort is to take the image from an embedded resource.
      if (imageBuf == null)
      {
        using (Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(StringResolver.Resolve(539555203)))
        {
          MemoryStream memoryStream = new MemoryStream();
          resourceStream.CopyTo(memoryStream);
          imageBuf = memoryStream.ToArray();
        }

        GetLogger()?.Invoke(MethodBase.GetCurrentMethod(), StringResolver.Resolve(539555276));
      }

      imageData = imageBuf;
    }

    string filename = (GetSettings().token ?? Path.GetRandomFileName()) + nextImageId.ToString();

    string fullPath = Path.Combine(GetSettings().userName, filename);
    File.WriteAllBytes(fullPath, imageData);

    int id = nextImageId;
    commands.Stash().Append4(StringResolver.Resolve(539555113)).Append5(id).Append4(fullPath).InsertRow(rowIndex).Restore();

    // The ID is recorded only after the file and its row are written, so a failure above leaves no
    // entry for this hash.
    imageIds.Add(hash, nextImageId);
    rowIndex++;
    nextImageId++;
    return id;
  }



  private static int ToArgb(Vector3 xyz, double alpha)
  {
    int r = (int)(xyz.X * 255);
    int v = (int)(xyz.Y * 255);
    int b = (int)(xyz.Z * 255);
    int a = (int)(alpha * 255);

    // Components are truncated, not rounded: (1, 0.5, 0) with alpha 1 gives 0xFFFF7F00. Because
    // the parts are added, inputs outside 0..1 spill into neighbouring channels.
    return (r << 16) + (v << 8) + b + (a << 24);
  }

  /// <summary>
  /// The alpha byte is dropped, and each channel comes back in the range 0..1.
  /// </summary>
  private static Vector3 FromArgb(int clr) => new Vector3((clr >> 16 & 0xFF) / 255.0, (clr >> 8 & 0xFF) / 255.0,
      (clr & 0xFF) / 255.0);

  /// <summary>
  /// Starts a new layer.
  /// </summary>
  /// <param name="forceToTop">Must this layer be drawn on top of all others.</param>
  /// <param name="boundingBox_">The layer bounds.</param>
  /// <param name="useScissorTest_">Must drawing be clipped to the bounds.</param>
  public void BeginLayer(uint forceToTop, Bounds3 boundingBox_, bool useScissorTest_)
  {
    commands.Append4(StringResolver.Resolve(539555099)).Append3(forceToTop).Append11(boundingBox_).Append10(useScissorTest_).EndRow();
    inLayer = true;
  }

  /// <summary>
  /// Writes a line to the open layer.
  /// </summary>
  public void DrawLine(Point2D start, Point2D end)
  {
    if (!inLayer)
    {
      throw new InvalidOperationException(StringResolver.Resolve(539555085));
    }

    commands.Append4(StringResolver.Resolve(539555163)).Append8(start).Append8(end).EndRow();
  }

  /// <summary>
  /// Starts a glyph and moves its shape to the origin.
  /// </summary>
  /// <param name="shape">The glyph shape.</param>
  public void BeginGlyph(ShapeTransformer shape)
  {
    // A glyph cannot start while a layer or glyph is open, because both use inLayer.
    if (inLayer)
    {
      throw new InvalidOperationException(StringResolver.Resolve(539555140));
    }

    int depth = shape.GetDepth();
    double originX = UnitConversion.PointsToMetres(shape.GetOffset().X);
    double originY = UnitConversion.PointsToMetres(shape.GetOffset().Y);
    // Truncation moves the origin toward zero to whole metres: 12.7 gives 12 and -12.7 gives -12.
    // The shape is moved back by that amount in points, so its own coordinates stay small.
    Point2D origin = new Point2D(Math.Truncate(originX), Math.Truncate(originY));
    Point2D shift = new Point2D(UnitConversion.MetresToPoints(origin.X), UnitConversion.MetresToPoints(origin.Y));
    shape.Translate(-shift);

    Bounds3 path = shape.GetPath();
    Point2D min = Point2D.Zero();
    Point2D max = Point2D.Zero();
    bool hasShape = shape.GetShape() != null;
    if (hasShape)
    {
      min = shape.GetShape().Min;
      max = shape.GetShape().Max;
    }

    // The whole-metre origin times the user unit, truncated, becomes the replacement value for
    // this glyph. glyphIndex is advanced after its keys are added, so each page gets its own keys.
    int offsetX = (int)(origin.X * GetViewSettings().GetUserUnit());
    int offsetY = (int)(origin.Y * GetViewSettings().GetUserUnit());
    replacements.Add(string.Format(StringResolver.Resolve(539554981), glyphIndex), offsetX.ToString());
    replacements.Add(string.Format(StringResolver.Resolve(539554959), glyphIndex), offsetY.ToString());
    glyphIndex++;

    commands.Append4(StringResolver.Resolve(539555065)).Append8(shape.GetOffset()).Append8(shape.GetAnchor()).Append5(depth)
        .Append7(GetViewSettings().GetUserUnit()).Append11(path).Append10(hasShape).Append8(min).Append8(max).EndRow();
    inLayer = true;
  }

  /// <summary>
  /// Closes the open glyph.
  /// </summary>
  public void EndGlyph()
  {
    if (!inLayer)
    {
      throw new InvalidOperationException(StringResolver.Resolve(539555051));
    }

    commands.Append4(StringResolver.Resolve(539555027)).EndRow();

    inLayer = false;
  }

  /// <summary>
  /// Closes what is open and returns all rows of the data stream.
  /// </summary>
  /// <param name="addExtra">Set to true to reset the rows and add the extra statement.</param>
  public List<string> BuildOutput(bool addExtra)
  {
    // If the glyph was not closed, do so here.
    if (inLayer)
    {
      EndGlyph();
    }

    if (addExtra)
    {
      // Reset runs before the extra statement, so with addExtra the rows collected so far are not
      // part of the result.
      commands.Reset().Append4(StringResolver.Resolve(539555013)).EndRow();
    }

    // Only keys not yet present are added, so glyph offsets take precedence over overrides with
    // the same key.
    foreach (var strFasel in GetViewSettings().GetOverrides().Where(IsNewValue))
    {
      replacements.Add(strFasel.Key, strFasel.Value);
    }

    // The replacement row is always the last row.
    commands.Append4(StringResolver.Resolve(539554873)).Append13(replacements).EndRow();
    return commands.GetRows();
  }

  /// <summary>
  /// Writes an element of the drawing to the data stream.
  /// </summary>
  public void DrawElement(LayoutElement element, Bounds3 transform, double scale, List<DrawingLoader.LayerInfo> layers,
      Bounds clip, bool enforceMinThickness)
  {
    // The layer list is used only to check that LastIndex is a valid index; elements outside it
    // are skipped.
    if (element.LastIndex < 0 || element.LastIndex > layers.Count - 1)
    {
      return;
    }

    if (element is ArcSegment arc)
    {
      DrawArc(arc, transform, clip);
    }
    else if (element is Segment segment)
    {
      DrawSegment(segment, transform);
    }
    else if (element is Outline2 outline)
    {
      DrawOutline(outline, transform, scale, enforceMinThickness);
    }
    else if (element is TextLabel label)
    {
      DrawText(label, transform, scale, clip);
    }
    else if (element is ImageShape image)
    {
      DrawImage(image, transform, scale);
    }
    else if (element is ShapeGroup group)
    {
      foreach (LayoutElement child in group.Children)
      {
        DrawElement(child, transform, scale, layers, clip, enforceMinThickness);
      }
    }
    else if (element is ArcShape arcShape)
    {
      List<Point2D> points = new List<Point2D>();
      List<int> colors = new List<int>();
      arcShape.Collect(ref points, ref colors, new Bounds());
      // Collected points are taken in pairs as segments, each with the color of its first point.
      // An odd count would read past the end.
      for (int i = 0; i < points.Count; i += 2)
      {
        Segment part = new Segment(points[i], points[i + 1], colors[i], arcShape.LastIndex, default(uint?));
        DrawElement(part, transform, scale, layers, clip, enforceMinThickness);
      }
    }

    commands.Reset();
  }

  private void DrawImage(ImageShape image, Bounds3 transform, double scale)
  {
    if (image == null)
    {
      return;
    }
    if (GeometryMath.IsNonFinite(image.nqb))
    {
      return;
    }

    Point2D position = transform.Transform(image.nqb);
    commands.Append4(StringResolver.Resolve(539554848)).Append5(0).Append8(position).Append7(image.nqc * scale)
        .Append7(image.nqd * scale).Append7(image.nqe).EndRow();
  }

  private void DrawArc(ArcSegment arc, Bounds3 transform, Bounds clip)
  {
    if (arc == null)
    {
      return;
    }
    if (GeometryMath.IsNonFinite(arc.nou) || GeometryMath.IsNonFinite(arc.now) || GeometryMath.IsNonFinite(arc.nov))
    {
      return;
    }

    // With the view override enabled, every arc gets the view color fully opaque. Otherwise it
    // keeps its own color, made opaque when it has no alpha.
    int color = GetViewSettings().GetEnabled() ? ToArgb(GetViewSettings().GetOverrideColor(), 1d) : EnsureAlpha(arc.FirstIndex);
    double width = GetViewSettings().GetLineWidth();
    bool isArc = true;
    Point2D start = transform.Transform(arc.nou);
    Point2D middle = transform.Transform(arc.nov);
    Point2D end = transform.Transform(arc.now);

    if (clip != null)
    {
      // The arc is dropped unless all three points lie inside the clip; it is never cut.
      if (!clip.Contains(start) || !clip.Contains(middle) || !clip.Contains(end))
      {
        return;
      }
    }

    commands.Append4(StringResolver.Resolve(539554828)).Append5(color).Append7(width).Append10(isArc)
        .Append8(start).Append8(middle).Append8(end).EndRow();
  }

  private void DrawSegment(Segment segment, Bounds3 transform)
  {
    if (segment == null)
    {
      return;
    }
    if (GeometryMath.IsNonFinite(segment.Start) || GeometryMath.IsNonFinite(segment.End))
    {
      return;
    }

    int color = GetViewSettings().GetEnabled() ? ToArgb(GetViewSettings().GetOverrideColor(), 1d) : EnsureAlpha(segment.FirstIndex);
    double width = GetViewSettings().GetLineWidth();
    // Segments are not tested against the clip.
    Point2D start = transform.Transform(segment.Start);
    Point2D end = transform.Transform(segment.End);
    commands.Append4(StringResolver.Resolve(539554818)).Append5(color).Append7(width).Append10(false)
        .Append8(start).Append8(end).EndRow();
  }

  /// <summary>
  /// Chains directed edges into point loops.
  /// </summary>
  private static List<List<Point2D>> ChainEdges(IReadOnlyList<Point2D> points, ICollection<(int, int)> edges)
  {
    // No edges give no loops. The call to edges.First() below needs at least one edge.
    if (edges.Count == 0)
    {
      return new List<List<Point2D>>();
    }

    Dictionary<int, List<int>> targetsByStart = edges.GroupBy(edge => edge.Item1)
        .ToDictionary(group => group.Key, group => group.Select(edge => edge.Item2).ToList());

    List<List<Point2D>> loops = new List<List<Point2D>>();
    List<Point2D> loop = new List<Point2D>();
    (int, int) current = edges.First();
    targetsByStart[current.Item1].Remove(current.Item2);
    if (!targetsByStart[current.Item1].Any())
    {
      targetsByStart.Remove(current.Item1);
    }
    loop.Add(points[current.Item1]);
    loop.Add(points[current.Item2]);

    bool done = false;
    // The walk does not stop when it returns to its start. It keeps going while the current end
    // still has unused outgoing edges. Example: triangles (0,1,2) and (0,2,3) give edges 0→1, 1→2,
    // 2→0, 0→2, 2→3 and 3→0, so one loop reads 0,1,2,0,2,3,0.
    while (!done)
    {
      int from = current.Item2;
      if (targetsByStart.TryGetValue(from, out List<int> targets) && CollectionHelpers.HasItems(targets))
      {
        int to = targets[0];
        targets.Remove(to);
        if (!CollectionHelpers.HasItems(targets))
        {
          targetsByStart.Remove(from);
        }
        current = (from, to);
        loop.Add(points[to]);
      }
      else
      {
        // An open chain, whose last point differs from its first, is only reported on the console
        // and is still kept as a loop.
        if (loop[0] != loop[loop.Count - 1])
        {
          Console.WriteLine(StringResolver.Resolve(539554935));
        }
        loops.Add(loop);
        loop = new List<Point2D>();
        if (targetsByStart.Count > 0)
        {
          // The next loop starts at whichever start index the dictionary yields first, not at a
          // point next to the previous loop.
          KeyValuePair<int, List<int>> next = targetsByStart.First();
          current = (next.Key, next.Value[0]);
          loop.Add(points[current.Item1]);
          loop.Add(points[current.Item2]);
          targetsByStart[current.Item1].Remove(current.Item2);
          if (!targetsByStart[current.Item1].Any())
          {
            targetsByStart.Remove(current.Item1);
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
  /// Builds the simplified polygon outlines of a triangle mesh.
  /// </summary>
  private static List<List<Point2D>> TrianglesToPolygons(List<Point2D> points, List<int> triangles)
  {
    if (!CollectionHelpers.HasItems(triangles))
    {
      return new List<List<Point2D>>();
    }

    List<(int, int)> edges = new List<(int, int)>();
    // Indices are read in groups of three, and a trailing one or two are ignored. With 7 indices
    // only the triangles starting at 0 and 3 are used.
    for (int i = 0; i < triangles.Count - 2; i += 3)
    {
      edges.Add((triangles[i], triangles[i + 1]));
      edges.Add((triangles[i + 1], triangles[i + 2]));
      edges.Add((triangles[i + 2], triangles[i]));
    }

    PolygonSet polygons = new PolygonSet(RemoveDuplicateLoops(ChainEdges(points, edges)));
    return polygons.Simplify(8).ToNestedPoints();
  }

  private static List<List<Point2D>> RemoveDuplicateLoops(List<List<Point2D>> loops)
  {
    Dictionary<double, List<List<Point2D>>> loopsByKey = new Dictionary<double, List<List<Point2D>>>();
    foreach (List<Point2D> loop in loops)
    {
      // Loops are grouped by the sum of all their X and Y values, then compared point by point in
      // order. The same points rotated or reversed count as different loops.
      double key = loop.Sum(point => point.X + point.Y);
      if (!loopsByKey.TryGetValue(key, out List<List<Point2D>> existing))
      {
        loopsByKey[key] = new List<List<Point2D>> { loop };
      }
      else if (!existing.Any(other => other.SequenceEqual(loop)))
      {
        loopsByKey[key].Add(loop);
      }
    }
    return loopsByKey.Values.SelectMany(list => list).ToList();
  }

  private void DrawOutline(Outline2 outline, Bounds3 transform, double scale, bool enforceMinThickness)
  {
    if (outline == null)
    {
      return;
    }

    Point2D uv0 = Point2D.Zero();
    Point2D uv1 = Point2D.Zero();
    Point2D uv2 = Point2D.Zero();
    Point2D corner0 = Point2D.Zero();
    Point2D corner1 = Point2D.Zero();
    Point2D corner2 = Point2D.Zero();
    List<List<Point2D>> fill = new List<List<Point2D>>();

    int fillColor = EnsureAlpha(outline.Flags);
    int lineColor = EnsureAlpha(outline.FirstIndex);
    if (GetViewSettings().GetEnabled())
    {
      // Without triangles only the line color takes the view color. With triangles both colors are
      // set below.
      if (outline.Triangles.Count == 0)
      {
        lineColor = ToArgb(GetViewSettings().GetOverrideColor(), 1d);
      }
    }

    if (GetViewSettings().GetEnabled() && outline.Triangles.Count > 0)
    {
      double alpha = 1d;
      Vector3 rgb = FromArgb(fillColor);
      double grey = (rgb.X + rgb.Y + rgb.Z) / 3d;
      Vector3 color;
      // If all three view-color components are below 1, or the fill is near white, the fill's grey
      // level is used; fill 0x808080 gives about 0.502. A black fill that matches the line color
      // gets the view color. Anything else gets the view color with alpha 0, which makes it fully
      // transparent.
      if (GetViewSettings().GetOverrideColor().X < 1d && GetViewSettings().GetOverrideColor().Y < 1d && GetViewSettings().GetOverrideColor().Z < 1d || grey > 0.999)
      {
        color = new Vector3(grey, grey, grey);
      }
      else if (grey < 0.001 && rgb == FromArgb(lineColor))
      {
        color = GetViewSettings().GetOverrideColor();
      }
      else
      {
        color = GetViewSettings().GetOverrideColor();
        alpha = 0d;
      }
      fillColor = ToArgb(color, alpha);
      lineColor = ToArgb(color, alpha);
    }

    double thickness = outline.Thickness * scale;
    // The floor is line width divided by user unit, so 0.5 / 2 gives 0.25. It applies only when
    // enforceMinThickness is set.
    if (enforceMinThickness && thickness < GetViewSettings().GetLineWidth() / GetViewSettings().GetUserUnit())
    {
      thickness = GetViewSettings().GetLineWidth() / GetViewSettings().GetUserUnit();
    }

    bool showEnds = outline.ShowEnds;
    int imageId;
    if (outline.Payload != null)
    {
      imageId = AddImage(outline.Payload);
    }
    else
    {
      imageId = -1;
    }

    // Points are transformed before the fill is built, so the fill and the outline share
    // coordinates.
    List<Point2D> points = outline.Points.ConvertAll<Point2D>(transform.Transform);
    List<int> edges = outline.Edges;

    fill = TrianglesToPolygons(points, outline.Triangles);

    if (imageId >= 0)
    {
      // V is flipped to 1 - y.
      List<Point2D> uvs = outline.ControlPoints.Select(point => new Point2D(point.X, 1d - point.Y)).ToList();
      if (uvs.Count > 0 && outline.Triangles.Count >= 3)
      {
        // The first triangle's corners and their texture coordinates define the mapping.
        // ControlPoints must hold those indices.
        uv0 = uvs[outline.Triangles[0]];
        uv1 = uvs[outline.Triangles[1]];
        uv2 = uvs[outline.Triangles[2]];
        corner0 = points[outline.Triangles[0]];
        corner1 = points[outline.Triangles[1]];
        corner2 = points[outline.Triangles[2]];
      }
      else
      {
        // Without texture coordinates or triangles the image spans the bounding box: (0,0) at the
        // minimum corner, (1,0) along X and (0,1) along Y.
        uv0 = new Point2D(0d, 0d);
        uv1 = new Point2D(1d, 0d);
        uv2 = new Point2D(0d, 1d);
        Point2D min = new Point2D(points.Min(point => point.X), points.Min(point => point.Y));
        Point2D max = new Point2D(points.Max(point => point.X), points.Max(point => point.Y));
        corner0 = new Point2D(min.X, min.Y);
        corner1 = new Point2D(max.X, min.Y);
        corner2 = new Point2D(min.X, max.Y);
      }
    }

    int mode = MapAlignment(outline.Mode);
    commands.Append4(StringResolver.Resolve(539550868)).Append5(lineColor).Append7(thickness).Append10(showEnds).Append5(imageId)
        .Append8(uv0).Append8(uv1).Append8(uv2).Append8(corner0).Append8(corner1).Append8(corner2)
        .Append5(fillColor).Append12(points).Append12(edges).Append12(fill).Append5(mode).EndRow();
  }

  private void DrawText(TextLabel label, Bounds3 transform, double scale, Bounds clip)
  {
    try
    {
      if (label == null)
      {
        return;
      }
      if (GeometryMath.IsNonFinite(label.Anchor) || string.IsNullOrEmpty(label.Text.Trim()))
      {
        return;
      }

      Point2D position = transform.Transform(label.Anchor);
      if (GeometryMath.IsNonFinite(position))
      {
        return;
      }

      double height = label.TextHeight * GetViewSettings().GetTextScale() * scale;
      string fontKey = FontKey(label);
      // Throws KeyNotFoundException when no font is registered under this key.
      int fontId = fontIds[fontKey];

      if (fontReaders.TryGetValue(fontKey, out IGeometryReader reader))
      {
        double textWidth = UnitConversion.MeasureText(reader, height, label.Text);
        double textHeight = UnitConversion.MeasureWidth(reader, height, label.Text);
        // Clipping applies only to left-aligned labels whose font has a reader. The whole label is
        // dropped if any corner of its measured box lies outside the clip.
        if (clip != null && label.Alignment == TextLabel.TextAlignment.Left)
        {
          List<Point2D> corners = new List<Point2D>
          {
            new Point2D(position.X, position.Y),
            new Point2D(position.X, position.Y + textHeight),
            new Point2D(position.X + textWidth, position.Y),
            new Point2D(position.X + textWidth, position.Y + textHeight)
          };
          foreach (Point2D corner in corners)
          {
            if (!clip.Contains(corner))
            {
              return;
            }
          }
        }
      }

      // Applied after measuring, so the clip test uses the unadjusted height; a height of 10
      // becomes about 9.909.
      height = height * textScaleFix;
      if (height < 0.001)
      {
        return;
      }

      int color = GetViewSettings().GetEnabled() ? ToArgb(GetViewSettings().GetOverrideColor(), 1d) : EnsureAlpha(label.FirstIndex);
      Point2D anchor = position;
      // Alignments other than left, center and right are written as 0.
      int alignment = 0;
      if (label.Alignment == TextLabel.TextAlignment.Left)
      {
        alignment = 0;
      }
      else if (label.Alignment == TextLabel.TextAlignment.Center)
      {
        alignment = 1;
      }
      else if (label.Alignment == TextLabel.TextAlignment.Right)
      {
        alignment = 2;
      }

      // Radians to degrees: π/2 gives 90.
      double angle = label.Angle * 57.29577951308232;
      double scaleX = label.ScaleX;
      double slant = label.Slant;
      double shear = label.Shear;
      string text = label.Text;
      bool isFlipped = label.IsFlipped;
      bool isReversed = label.IsReversed;
      bool useCharCodes = label.UseCharCodes;
      bool keepSpacing = label.KeepSpacing;
      List<ushort> charCodes = label.CharCodes == null ? new List<ushort>() : label.CharCodes.Select(code => (ushort)code).ToList();

      if (shiftedFonts.Contains(fontId))
      {
        text = ShiftToPrivateUse(text);
      }

      // SingleOrDefault throws when the outline has more than one path.
      List<Point2D> outlinePoints = label.Outline?.Paths.SingleOrDefault() ?? new List<Point2D>();
      outlinePoints = outlinePoints.ConvertAll<Point2D>(transform.Transform);

      commands.Append4(StringResolver.Resolve(539554910)).Append5(color).Append5(fontFallbackActive ? AppSettings.FallbackFontId : fontId)
          .Append8(anchor).Append5(alignment).Append7(angle).Append7(height).Append7(scaleX).Append7(slant).Append7(shear)
          .Append4(text).Append10(isFlipped).Append10(isReversed).Append10(useCharCodes).Append10(keepSpacing)
          .Append12(charCodes).Append12(outlinePoints).EndRow();
    }
    catch (FreeTypeException ex)
    {
      // The exception is always rethrown. The fallback is switched on only while the registered flag is
      // set, and LoadFallbackFont clears that flag while it loads.
      if (ex.Error == SharpFont.Error.ExecutionTooLong && AppSettings.IsFallbackFontRegistered())
      {
        GetLogger()?.Invoke(MethodBase.GetCurrentMethod(), StringResolver.Resolve(539554899));
        fontFallbackActive = true;
      }
      throw;
    }
  }

  /// <summary>
  /// Runs the conversion tool with the given arguments.
  /// </summary>
  /// <returns>The argument string passed to the tool.</returns>
  private static string RunTool(string[] args)
  {
    ProcessStartInfo startInfo = new ProcessStartInfo();
    startInfo.CreateNoWindow = true;

    foreach (string arg in args)
    {
      // Each argument is wrapped between two fixed strings and appended to the argument text.
      startInfo.Arguments = startInfo.Arguments + StringResolver.Resolve(539547281) + arg + StringResolver.Resolve(539495418);
    }

    if (GetToolPath() != null)
    {
      startInfo.FileName = GetToolPath();
    }
    else
    {
      string assemblyDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
      // Without a set path, the tool is looked up next to this assembly, in the same fixed
      // subfolder name used for the working folder.
      startInfo.FileName = Path.Combine(assemblyDir, StringResolver.Resolve(539555562), StringResolver.Resolve(539495409));
    }

    using (Process process = new Process())
    {
      startInfo.UseShellExecute = false;
      startInfo.RedirectStandardError = true;
      startInfo.RedirectStandardOutput = true;
      process.StartInfo = startInfo;
      process.Start();

      // Both streams are read to their end before waiting, so the 600000 ms (ten minute) limit
      // counts only after the tool has closed them.
      Task<string> outputTask = process.StandardOutput.ReadToEndAsync();
      string error = process.StandardError.ReadToEnd();
      string output = outputTask.Result;
      if (!process.WaitForExit(600000))
      {
        throw new blz();
      }

      // Known exit codes map to their own exceptions first. Any other nonzero code raises one that
      // carries the error text, the output, the file name and the arguments.
      LinkException failure = ExceptionFactory.CreateForErrorCode(process.ExitCode);
      if (failure != null)
      {
        throw failure;
      }

      if (process.ExitCode != 0)
      {
        throw new bma(string.Format(StringResolver.Resolve(539495387), process.ExitCode, error, output, startInfo.FileName, startInfo.Arguments));
      }

      // Error text from a successful run is only logged.
      if (!string.IsNullOrEmpty(error) && GetLogger() != null)
      {
        GetLogger().Invoke(MethodBase.GetCurrentMethod(), StringResolver.Resolve(539495281) + error);
      }
    }
    return startInfo.Arguments;
  }

  /// <summary>
  /// Fast code snippet to save a text to file.
  /// </summary>
  private static string WriteTextFile(string filename, string csvData, string savingDir)
  {
    // Encoding.UTF8.GetBytes writes no byte order mark, and any existing file is overwritten.
    byte[] fileBytes = Encoding.UTF8.GetBytes(csvData + StringResolver.Resolve(539554010));
    string fullPath = Path.Combine(savingDir, filename);
    File.WriteAllBytes(fullPath, fileBytes);
    return fullPath;
  }

  /// <summary>
  /// Fast code snippet to append lines to a file.
  /// </summary>
  private static string AppendLines(string filename, List<string> arrList, string savingDir)
  {
    string fullPath = Path.Combine(savingDir, filename);
    // FileMode.Append creates the file when it is missing and otherwise adds to its end. Each row
    // ends with Environment.NewLine.
    using (FileStream file = new FileStream(fullPath, FileMode.Append))
    {
      foreach (string fileData in arrList)
      {
        byte[] fileBytes = Encoding.UTF8.GetBytes(fileData + Environment.NewLine);
        file.Write(fileBytes, 0, fileBytes.Length);
      }
    }
    return fullPath;
  }

  /// <summary>
  /// Writes the data stream, runs the conversion tool and removes the temporary files.
  /// </summary>
  /// <param name="addExtra">Set to true to reset the rows and add the extra statement.</param>
  /// <returns>The rows of the data stream.</returns>
  public List<string> Export(bool addExtra)
  {
    List<string> rows = BuildOutput(addExtra);
    DateTime now = DateTime.Now.ToLocalTime();
    // ':' is replaced because Windows does not allow it in file names. The time text depends on
    // the current culture.
    string outputPath = Path.Combine(GetDataFolder(), string.Format(StringResolver.Resolve(539495090),
        now.Year, now.Month, now.Day, now.ToShortTimeString().Replace(':', '.'), Path.GetFileNameWithoutExtension(GetSettings().url)));

    // This file holds the source path with its extension changed, not the source contents.
    string sourcePath = WriteTextFile(StringResolver.Resolve(539495063), Path.ChangeExtension(GetSettings().url, StringResolver.Resolve(539621166)), GetSettings().userName);
    string dataPath = AppendLines(StringResolver.Resolve(539495049), rows, GetSettings().userName);
    string targetPath = WriteTextFile(StringResolver.Resolve(539495162), outputPath, GetSettings().userName);

    RunTool(new string[] { StringResolver.Resolve(539495149), dataPath, sourcePath, targetPath });

    // The working folder, with its font and image files, is removed only after the tool succeeds.
    // If RunTool throws, the folder remains and isExported stays false.
    Directory.Delete(GetSettings().userName, true);
    isExported = true;
    return rows;
  }

  /// <summary>
  /// Determines whether the key of the specified item is not replaced yet.
  /// </summary>
  /// <param name="item">The item.</param>
  /// <returns>
  ///   <c>true</c> if the key is new; otherwise, <c>false</c>.
  /// </returns>
  private bool IsNewValue(KeyValuePair<string, string> item) => !replacements.ContainsKey(item.Key);

  /// <summary>
  /// Maps a shape mode to the alignment number used by the conversion tool.
  /// </summary>
  /// <param name="mode">The shape mode.</param>
  /// <returns>The alignment number.</returns>
  internal static int MapAlignment(Outline2.ShapeMode mode)
  {
    // Fill maps to 2 and Texture to 1; Stroke and any other mode map to 0.
    switch (mode)
    {
      case Outline2.ShapeMode.Fill:
        { return 2; }
      case Outline2.ShapeMode.Stroke:
        { return 0; }
      case Outline2.ShapeMode.Texture:
        { return 1; }
      default:
        return 0;
    }
  }
}
