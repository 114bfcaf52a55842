/*
 * Wraps a WPF GlyphTypeface and answers geometry questions about its glyphs, such as
 * character-to-glyph lookup, advance widths, black-box bounds and flattened outlines. A face can
 * wrap an existing typeface, load one from a URI, or load raw font bytes by copying them into a
 * part of an in-memory package and reading the typeface from that part's pack URI. The nested
 * FontPackageWriter owns that package, and Dispose releases it. GetSegments flattens an outline,
 * gathers its bounds, then shifts every point through ComputeLeftOffset and ComputeBaselineOffset.
 * TryRead and TryReadByName check that the characters of a text are mapped before it is used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Media;

public sealed class FontFace : IGeometryReader, IDisposable
{
    private GlyphTypeface typeface;

    private FontPackageWriter packageWriter;

    internal FontFace(GlyphTypeface typeface)
    {
        this.typeface = typeface;
    }

    internal FontFace(Uri fontUri, FontFlags flags)
    {
        typeface = new GlyphTypeface(fontUri, (StyleSimulations)flags);
    }

    /// <summary>
    /// The typeface is built from a pack URI that points into a temporary in-memory package. The
    /// part and the package stay available until this face is disposed, which deletes the part and
    /// removes the package from PackageStore.
    /// </summary>
    internal FontFace(byte[] data, FontFlags flags)
    {
        packageWriter = new FontPackageWriter();
        // The memory stream is closed once WritePart has copied its bytes into the package part.
        using (MemoryStream stream = new MemoryStream(data))
        {
            Uri fontUri = packageWriter.WritePart(stream);
            typeface = new GlyphTypeface(fontUri, (StyleSimulations)flags);
        }
    }

    internal bool IsLoaded2()
    {
        return true;
    }

    public void Dispose()
    {
        // Disposes the font stream obtained from the typeface, if there is one; for faces built
        // without a package this is all the cleanup done.
        typeface.GetFontStream()?.Dispose();
        if (packageWriter != null)
        {
            // The part is deleted through the typeface's pack URI, which came from WritePart;
            // nulling the writer makes a second Dispose skip this block.
            packageWriter.DeletePart(typeface.FontUri);
            packageWriter.Dispose();
            packageWriter = null;
        }
    }

    public void Clear()
    {
    }

    protected double ComputeLeftOffset(double x, uint glyph, Bounds bounds)
    {
        // Moves x so the outline's left edge lands on the glyph's left side bearing, e.g. x 3.2
        // with Min.X 1.2 and bearing 0.1 gives 2.1.
        return x - bounds.Min.X + typeface.LeftSideBearings[(ushort)glyph];
    }

    protected double ComputeBaselineOffset(double y, uint glyph, Bounds bounds)
    {
        // Mirrors y inside the bounds, so Min.Y maps to Max.Y and the reverse, then subtracts the
        // baseline-to-bottom distance, e.g. y 0.5 with Min.Y 0.2, Max.Y 0.9 and distance 0.1 gives
        // 0.9 - 0.3 - 0.1 = 0.5.
        return bounds.GetMax().Y - (y - bounds.Min.Y) - typeface.DistancesFromHorizontalBaselineToBlackBoxBottom[(ushort)glyph];
    }

    public double GetTolerance()
    {
        return typeface.Height;
    }

    public uint GetIndex(char character)
    {
        ushort glyph;
        // An unmapped character leaves glyph at its default, so glyph 0 is returned.
        typeface.CharacterToGlyphMap.TryGetValue(character, out glyph);
        return glyph;
    }

    public double GetVertexX(uint glyph)
    {
        return typeface.AdvanceWidths[(ushort)glyph];
    }

    public char GetCharAt(uint glyph)
    {
        // Reverse lookup scanning the whole map: the first character mapped to the glyph wins, and
        // when none matches the default pair yields character 0.
        return (char)(ushort)typeface.CharacterToGlyphMap.FirstOrDefault(pair => pair.Value == glyph).Key;
    }

    public double Measure(uint first, uint second)
    {
        return 0d;
    }

    public double GetLength(uint glyph)
    {
        return typeface.DistancesFromHorizontalBaselineToBlackBoxBottom[(ushort)glyph];
    }

    public Bounds GetFace(uint glyph)
    {
        return BuildGlyphGeometry((ushort)glyph);
    }

    protected Bounds BuildGlyphGeometry(ushort glyph)
    {
        Bounds bounds = new Bounds();
        // Vertically the box starts at minus the baseline-to-bottom distance and rises by the
        // black-box height, e.g. distance 0.2, advance height 1.2 and bearings 0.3 and 0.4 give
        // bottom -0.2 and top 0.3.
        double bottom = -typeface.DistancesFromHorizontalBaselineToBlackBoxBottom[glyph];
        double top = bottom + typeface.AdvanceHeights[glyph] - typeface.BottomSideBearings[glyph] - typeface.TopSideBearings[glyph];
        Point2D lower = new Point2D(typeface.LeftSideBearings[glyph], bottom);
        // Horizontally the box runs from the left side bearing to the advance width minus the
        // right side bearing.
        Point2D upper = new Point2D(typeface.AdvanceWidths[glyph] - typeface.RightSideBearings[glyph], top);
        bounds.Add(lower);
        bounds.Add(upper);
        return bounds;
    }

    public bool TryReadByName(string text, out string message)
    {
        message = string.Empty;
        // Whitespace-only text passes without lookup; otherwise any unmapped character, including
        // a space, fails, and message stays empty either way.
        if (text.Trim() == string.Empty)
        {
            return true;
        }
        for (int i = 0; i < text.Length; i++)
        {
            ushort glyph;
            if (!typeface.CharacterToGlyphMap.TryGetValue(text[i], out glyph))
            {
                return false;
            }
        }
        return true;
    }

    public void AdjustGlyphMetrics(uint code, int[] metrics)
    {
        ICollection<string> familyNames = typeface?.FamilyNames?.Values;
        // Only code 49 on a bold face whose family names include the resolved name changes
        // anything, setting entry 8 to 10, so metrics must hold at least nine entries then.
        if (familyNames != null && typeface.FamilyNames.Values.ToList().Contains(StringResolver.Resolve(539549539)) && code == 49u && typeface.Weight == FontWeights.Bold)
        {
            metrics[8] = 10;
        }
    }

    public List<List<Point2D>> GetSegments(uint glyph)
    {
        // Outlines are requested at size 10 and every point is divided by 10, which returns
        // coordinates at size 1.
        double scale = 10d;
        Bounds bounds = new Bounds();
        PathGeometry outline = typeface.GetGlyphOutline((ushort)glyph, scale, 0d) as PathGeometry;
        List<List<Point2D>> contours = new List<List<Point2D>>();
        foreach (PathFigure figure in outline.GetFlattenedPathGeometry(0.003, ToleranceType.Relative).Figures)
        {
            List<Point2D> contour = new List<Point2D>();
            contour.Add(new Point2D(figure.StartPoint.X / scale, figure.StartPoint.Y / scale));
            foreach (PathSegment segment in figure.Segments)
            {
                PolyLineSegment polyLine = segment as PolyLineSegment;
                // Any segment other than a polyline after flattening throws, so contours hold only
                // line vertices; bounds collects these vertices but not the figure start points.
                if (polyLine == null)
                {
                    throw new Exception(StringResolver.Resolve(539549516));
                }
                foreach (Point point in polyLine.Points)
                {
                    Point2D vertex = new Point2D(point.X / scale, point.Y / scale);
                    contour.Add(vertex);
                    bounds.Add(vertex);
                }
            }
            contours.Add(contour);
        }
        // The offsets need the finished bounds of every contour, so they are applied in a second
        // pass after all points are read.
        for (int i = 0; i < contours.Count; i++)
        {
            for (int j = 0; j < contours[i].Count; j++)
            {
                contours[i][j] = new Point2D(ComputeLeftOffset(contours[i][j].X, glyph, bounds), ComputeBaselineOffset(contours[i][j].Y, glyph, bounds));
            }
        }
        return contours;
    }

    public FontKind GetHeader()
    {
        return FontKind.TrueType;
    }

    public bool IsLoaded()
    {
        // Both italic and oblique styles count as true.
        if (typeface.Style == FontStyles.Italic)
        {
            return true;
        }
        return typeface.Style == FontStyles.Oblique;
    }

    public bool HasFeature()
    {
        // True for Bold and every heavier weight.
        return typeface.Weight >= FontWeights.Bold;
    }

    public bool TryRead(TextLabel label, bool isStrict, out string message)
    {
        message = string.Empty;
        // Each char code is treated as a glyph index that must occur as a map value; because
        // FirstOrDefault yields 0 when nothing matches, code 0 always passes.
        if (label.UseCharCodes)
        {
            for (int i = 0; i < label.CharCodes.Count; i++)
            {
                int expectedGlyph = label.CharCodes[i];
                if (typeface.CharacterToGlyphMap.FirstOrDefault(pair => pair.Value == expectedGlyph).Value != expectedGlyph)
                {
                    return false;
                }
            }
        }
        else
        {
            // Blank lines are skipped, but spaces inside a non-blank line still have to be mapped.
            foreach (string line in label.Text.Split('\n'))
            {
                if (line.Trim() == string.Empty)
                {
                    continue;
                }
                for (int i = 0; i < line.Length; i++)
                {
                    ushort glyph;
                    if (!typeface.CharacterToGlyphMap.TryGetValue(line[i], out glyph))
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    public Uri GetFontUri()
    {
        return typeface.FontUri;
    }

    public Stream GetFontStream()
    {
        return typeface.GetFontStream();
    }

    private sealed class FontPackageWriter : IDisposable
    {
        private static int packageCounter;
        private readonly Uri packageUri;
        private readonly Package package;
        private int partCounter;

        public Uri WritePart(Stream source)
        {
            return WritePartNamed(source, StringResolver.Resolve(539549456));
        }

        public Uri WritePartNamed(Stream source, string contentType)
        {
            // Part numbers start at 1 and grow per writer, so each font written gets its own part
            // URI.
            partCounter++;
            Uri partUri = new Uri(StringResolver.Resolve(539549553) + partCounter.ToString(), UriKind.Relative);
            // The target stream is closed when copying ends, before the pack URI joining package
            // and part is returned.
            using (Stream target = package.CreatePart(partUri, contentType).GetStream())
            {
                CopyStream(source, target);
            }
            return PackUriHelper.Create(packageUri, partUri);
        }

        public void DeletePart(Uri partUri)
        {
            package.DeletePart(PackUriHelper.GetPartUri(partUri));
        }

        public void Dispose()
        {
            // Callers delete their parts before this, as FontFace.Dispose does.
            PackageStore.RemovePackage(packageUri);
            package.Close();
        }

        private static void CopyStream(Stream source, Stream target)
        {
            // Copies in 4096-byte chunks until Read returns 0, writing only the bytes actually
            // read in a final partial chunk.
            byte[] buffer = new byte[4096];
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) != 0)
            {
                target.Write(buffer, 0, read);
            }
        }
    }
}
