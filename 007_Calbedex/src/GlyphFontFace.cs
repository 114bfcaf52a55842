/*
 * Adapts a WPF GlyphTypeface to IFontMetrics: character-to-glyph lookup, advance widths, glyph
 * boxes, checks for unmappable characters, and outlines rebased to the glyph's own box. The
 * typeface comes from an existing instance, a font URI, or raw bytes. The byte path stores the
 * font in a private in-memory package, which Dispose deletes and closes. Glyph lookups cast the
 * index to ushort, the key type of the typeface's metric tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Media;

public sealed class GlyphFontFace : IFontMetrics, IDisposable
{
    private GlyphTypeface _glyphTypeface;

    private TemporaryFontPackage _fontPackage;

    internal GlyphFontFace(GlyphTypeface glyphTypeface)
    {
        _glyphTypeface = glyphTypeface;
    }

    internal GlyphFontFace(Uri source, LoadFlags styleSimulation)
    {
        // The LoadFlags value is cast straight to StyleSimulations, so its numeric values must
        // line up with that enum.
        _glyphTypeface = new GlyphTypeface(source, (StyleSimulations)styleSimulation);
    }

    /// <summary>
    /// The bytes are copied into a part of an in-memory package so GlyphTypeface can open them
    /// through a pack URI; the part is deleted and the package closed when this face is disposed.
    /// </summary>
    internal GlyphFontFace(byte[] fontBytes, LoadFlags styleSimulation)
    {
        _fontPackage = new TemporaryFontPackage();
        using (var ms = new MemoryStream(fontBytes))
        {
            var fontUri = _fontPackage.WritePart(ms);
            // fontUri is a pack URI naming the part just written. The memory stream can be closed
            // afterwards because its bytes were copied into the package part.
            _glyphTypeface = new GlyphTypeface(fontUri, (StyleSimulations)styleSimulation);
        }
    }

    internal bool TryByteArrayLoading()
    {
        return true;
    }

    public void Dispose()
    {
        // The part is deleted while the package is still open. _fontPackage is then nulled so that
        // a second Dispose skips the package cleanup.
        _glyphTypeface.GetFontStream()?.Dispose();
        if (_fontPackage != null)
        {
            _fontPackage.DeletePart(_glyphTypeface.FontUri);
            _fontPackage.Dispose();
            _fontPackage = null;
        }
    }

    public void Reset()
    {
    }

    protected double ComputeHorizontalOffset(double xPosition, uint characterIndex, BoundingBox2 baseLineType)
    {
        // Shifts x so the outline box's left edge lands on the left side bearing. For example, x
        // 0.3 with box left 0.1 and bearing 0.05 gives 0.25.
        return xPosition - baseLineType.Position.X + _glyphTypeface.LeftSideBearings[(ushort)characterIndex];
    }

    protected double ComputeVerticalOffset(double yPosition, uint characterIndex, BoundingBox2 baseLineType)
    {
        // Flips y within the outline box and lowers it by the baseline-to-black-box-bottom
        // distance. For example, with box y 0.1..0.7, y 0.2 and distance 0.05, the result is 0.7 -
        // 0.1 - 0.05 = 0.55.
        return baseLineType.GetMaximum().Y - (yPosition - baseLineType.Position.Y) - _glyphTypeface.DistancesFromHorizontalBaselineToBlackBoxBottom[(ushort)characterIndex];
    }

    public double GetScale()
    {
        return _glyphTypeface.Height;
    }

    public uint GetCharacterIndex(char character)
    {
        // Characters the font does not map return glyph index 0 rather than failing.
        return _glyphTypeface.CharacterToGlyphMap.TryGetValue(character, out var index) ? index : 0u;
    }

    public double GetWidthAt(uint characterIndex)
    {
        return _glyphTypeface.AdvanceWidths[(ushort)characterIndex];
    }

    public char GetGlyphCharacter(uint index)
    {
        // The reverse lookup scans the whole map. When no character maps to the index, the default
        // entry gives '\0'; when several do, the first one enumerated wins.
        return (char)(ushort)_glyphTypeface.CharacterToGlyphMap.FirstOrDefault(item => item.Value == index).Key;
    }

    public double GetDistance(uint leftIndex, uint rightIndex)
    {
        return 0.0;
    }

    public double GetHeightAt(uint characterIndex)
    {
        return _glyphTypeface.DistancesFromHorizontalBaselineToBlackBoxBottom[(ushort)characterIndex];
    }

    public BoundingBox2 GetRowAt(uint characterIndex)
    {
        return GetGlyphBounds((ushort)characterIndex);
    }

    protected BoundingBox2 GetGlyphBounds(ushort characterIndex)
    {
        var dimensions = new BoundingBox2();
        double y;
        double height;
        // Vertically, the box starts at the black-box bottom below the baseline and rises by
        // advance height minus top and bottom bearings. Horizontally, it runs from the left
        // bearing to advance width minus the right bearing.
        y = -_glyphTypeface.DistancesFromHorizontalBaselineToBlackBoxBottom[characterIndex];
        height = y + _glyphTypeface.AdvanceHeights[characterIndex] - _glyphTypeface.BottomSideBearings[characterIndex] - _glyphTypeface.TopSideBearings[characterIndex];
        var topLeft = new Vector2(_glyphTypeface.LeftSideBearings[characterIndex], y);
        var bottomRight = new Vector2(_glyphTypeface.AdvanceWidths[characterIndex] - _glyphTypeface.RightSideBearings[characterIndex], height);
        dimensions.AddPoint(topLeft);
        dimensions.AddPoint(bottomRight);
        return dimensions;
    }

    //Checks if the glyph for character is missing
    public bool TryResolve(string s, out string invalidString)
    {
        invalidString = string.Empty;
        // Empty or whitespace-only strings pass. Otherwise every character, including embedded
        // spaces, must be in the map, and the first unmapped one returns false. invalidString is
        // left empty on every path.
        if (s.Trim() == string.Empty)
            return true;

        for (var i = 0; i < s.Length; i++)
        {
            var c = s[i];
            if (_glyphTypeface.CharacterToGlyphMap.TryGetValue(c, out var characterIndex) == false)
            {
                return false;
            }
        }
        return true;
    }

    public void FillCounts(uint glyphIndex, int[] advanceSizeInPixelsArray)
    {
        if (_glyphTypeface?.FamilyNames?.Values != null)
        {
            // Entry 8 is overwritten with 10 only for this one family name, glyph 0x31 and bold
            // weight, so in that case the array must have at least nine entries.
            if (_glyphTypeface.FamilyNames.Values.ToList().Contains("MS ゴシック")
                && glyphIndex == 0x31u
                && _glyphTypeface.Weight == FontWeights.Bold)
                advanceSizeInPixelsArray[8] = 10;
        }
    }

    public List<List<Vector2>> GetGroupsAt(uint glyphIndex)
    {
        List<List<Vector2>> glyphOutlineList;
        const double tolerance = 0.0030d;
        const double outlineSize = 10d;
        const double outlineDepth = 0d;
        var bbox = new BoundingBox2();
        // The outline is taken at size 10 and every coordinate is divided by 10, giving values in
        // em units. The relative tolerance 0.003 sets how finely curves are flattened.
        var geometry = _glyphTypeface.GetGlyphOutline((ushort)glyphIndex, outlineSize, outlineDepth) as PathGeometry;
        var glyphOutlinePoint2DList = new List<List<Vector2>>();
        var flatGeometry = geometry.GetFlattenedPathGeometry(tolerance, ToleranceType.Relative);
        foreach (var pathFigure in flatGeometry.Figures)
        {
            var pointList = new List<Vector2>();
            var startPoint = new Vector2(pathFigure.StartPoint.X / outlineSize, pathFigure.StartPoint.Y / outlineSize);
            pointList.Add(startPoint);

            foreach (var pathSegment in pathFigure.Segments)
            {
                // Any segment other than a polyline throws, so the flattened geometry is expected
                // to contain only polylines.
                if (!(pathSegment is PolyLineSegment polyLineSegment))
                    throw new Exception("Invalid PathSegment");

                foreach (var point in polyLineSegment.Points)
                {
                    var pdfGlyphPoint = new Vector2(point.X / outlineSize, point.Y / outlineSize);
                    pointList.Add(pdfGlyphPoint);
                    // Only segment points feed the box, not each figure's start point. Both offset
                    // methods then use this box for every point.
                    bbox.AddPoint(pdfGlyphPoint);
                }
            }
            glyphOutlinePoint2DList.Add(pointList);
        }
        glyphOutlineList = glyphOutlinePoint2DList;
        for (var index = 0; index < glyphOutlineList.Count; index++)
        {
            for (var i = 0; i < glyphOutlineList[index].Count; i++)
            {
                glyphOutlineList[index][i]= new Vector2(ComputeHorizontalOffset(glyphOutlineList[index][i].X, glyphIndex, bbox), ComputeVerticalOffset(glyphOutlineList[index][i].Y, glyphIndex, bbox));
            }
        }
        return glyphOutlineList;
    }

    public RenderMode GetFontType()
    {
        return RenderMode.TrueType;
    }

    public bool IsItalicsStyle()
    {
        return _glyphTypeface.Style == FontStyles.Italic || _glyphTypeface.Style == FontStyles.Oblique ? true : false;
    }

    public bool IsLoaded()
    {
        return _glyphTypeface.Weight >= FontWeights.Bold ? true : false;
    }

    //Checks if the glyph for character is missing
    public bool TryResolve(PathLabel glyphString, bool isAllGlyphIndicesValid,
        out string invalidString)
    {
        invalidString = string.Empty;
        // With codes, each code point is checked as a glyph index by searching the map's values.
        if (glyphString.UsesCodes)
        {
            for (var i = 0; i < glyphString.CodePoints.Count; i++)
            {
                int glphIndex = glyphString.CodePoints[i];
                var validGlpyhIndex = _glyphTypeface.CharacterToGlyphMap.FirstOrDefault(item => item.Value == glphIndex);
                if (validGlpyhIndex.Value != glphIndex)
                    return false;
            }
        }
        else
        {
            //Handling the whitespace characters or empty space
            var sarray = glyphString.Text.Split(new[] { '\n' });
            // Text is split on '\n' and blank lines are skipped, so a '\r' or a space inside a
            // non-blank line must still be mapped.
            for (var j = 0; j < sarray.Length; j++)
            {
                if (sarray[j].Trim() != string.Empty)
                {
                    for (var i = 0; i < sarray[j].Length; i++)
                    {
                        var c = sarray[j][i];
                        if (_glyphTypeface.CharacterToGlyphMap.TryGetValue(c, out var characterIndex) == false)
                        {
                            return false;
                        }
                    }
                }
            }
        }
        return true;
    }

    public Uri GetFontUri()
    {
        return _glyphTypeface.FontUri;
    }

    public Stream GetFontStream()
    {
        return _glyphTypeface.GetFontStream();
    }

    #region Private classes

    private sealed class TemporaryFontPackage : IDisposable
    {
        private static int _packageCount;
        private readonly Uri _packageUri;
        private readonly Package _package;
        private int _requestCount;

        public Uri WritePart(Stream fontStream)
        {
            return WritePart(fontStream, @"application/vnd.ms-opentype");
        }

        public Uri WritePart(Stream fontStream, string fontMimeType)
        {
            _requestCount++;
            // Part names are a running count ("/1", "/2" and so on), so each write into one
            // package gets a distinct part.
            var uri = new Uri(@"/" + _requestCount, UriKind.Relative);
            using (var part = _package.CreatePart(uri, fontMimeType).GetStream())
            {
                _CopyStream(fontStream, part);
            }

            return PackUriHelper.Create(_packageUri, uri);
        }

        public void DeletePart(Uri uri)
        {
            // Accepts the pack URI returned by WritePart and extracts the part URI from it.
            _package.DeletePart(PackUriHelper.GetPartUri(uri));
        }

        public void Dispose()
        {
            System.IO.Packaging.PackageStore.RemovePackage(_packageUri);
            _package.Close();
        }

        private static void _CopyStream(Stream source, Stream target)
        {
            var buffer = new byte[0x1000];
            int read;
            // Copies in 4 KB chunks until Read returns 0, reading the source from its current
            // position.
            while ((read = source.Read(buffer, 0, buffer.Length)) != 0)
                target.Write(buffer, 0, read);
        }
    }

    #endregion Private classes
}
