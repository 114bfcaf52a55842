/*
 * Wraps one FreeType face loaded from memory through SharpFont as an IFontMetrics source. Metric
 * queries return values divided by the 1024-unit character size set in the constructor, and
 * outline queries flatten each contour into polylines. Advances and outlines are cached per glyph
 * index, so repeated queries skip reloading the glyph slot, while GetHeightAt and kerning go
 * straight to the face. TryResolve checks that each character or code point of a label maps to a
 * loadable glyph.
 */
using SharpFont;
using SharpFont.TrueType;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class FontFace : IFontMetrics
{
    /// <summary>
    /// Char size passed to SetCharSize and the divisor for advances, ascender, kerning and heights.
    /// </summary>
    private const double GlyphSizeUnit = 1024d;

    private Face _face;
    /// <summary>
    /// Set to 1 in the constructor and not changed here, so every divisor is 1024 and ScalePoint
    /// leaves points unchanged.
    /// </summary>
    private double _scaleFactor;
    private bool _isSmoothEnabled;
    public bool IsFallback;
    /// <summary>
    /// Raw advances, stored before division, so GetWidthAt divides on each call.
    /// </summary>
    private readonly Dictionary<uint, double> _advanceCache = new Dictionary<uint, double>();
    private readonly Dictionary<uint, GlyphData> _glyphCache = new Dictionary<uint, GlyphData>();

    public FontFace(Library library, uint resolution, byte[] data, LoadFlags flags)
    {
        // Face index 0 is loaded, so only the first face of a collection is used.
        _face = new Face(library, data, 0);
        _scaleFactor = 1;

        // A bitmap-only face throws FontException naming its family.
        if (_face.IsScalable)
            _face.SetCharSize((Fixed26Dot6)(GlyphSizeUnit * _scaleFactor), (Fixed26Dot6)(GlyphSizeUnit * _scaleFactor), resolution, resolution);
        else
            throw new FontException(ResourceStringLoader.LookupString(1372480632) + _face.FamilyName + ResourceStringLoader.LookupString(1372480612));

        if ((flags & LoadFlags.Oblique) != 0)
        {
            double slant = 0.3333333333333333;
            // FreeType matrices use 16.16 fixed point, so 65536 is 1.0; xy of about 21845 gives x'
            // = x + y/3, e.g. a point at height 300 moves 100 right.
            FTMatrix matrix = new FTMatrix(65536, (int)(65536d * slant), 0, 65536);
            _face.SetTransform(matrix);
        }
        // Smooth only takes effect in GetGroupsAt, where it triggers the polygon offset.
        _isSmoothEnabled = (flags & LoadFlags.Smooth) != 0;
    }

    /// <summary>
    /// Squared-distance threshold for RemoveDuplicatePoints, equal to a distance of 0.001.
    /// </summary>
    protected static double Tolerance = 0.000001;

    public void Reset()
    {
        // The IsDisposed check makes a second Reset do nothing.
        if (!_face.IsDisposed)
        {
            _face.Dispose();
        }
    }

    public bool IsItalicStyle()
    {
        return (_face.StyleFlags & StyleFlags.Italic) != 0;
    }

    public bool IsLoaded()
    {
        return (_face.StyleFlags & StyleFlags.Bold) != 0;
    }

    public int GetFaceIndex()
    {
        return _face.FaceIndex;
    }

    public void SelectCharmap(int index)
    {
        var charmapsCount = _face.CharmapsCount;
        // Indices at or above the count are ignored, leaving the current charmap selected.
        if (charmapsCount > index)
        {
            _face.SetCharmap(_face.CharMaps[index]);
        }
    }

    public int GetCharmapCount()
    {
        return _face.CharmapsCount;
    }

    public int GetCharmapIndex()
    {
        return _face.CharMap?.GetCharmapIndex() ?? -1;
    }

    public bool HasUnicodeCharmap()
    {
        uint glyphIndex;
        // asserts that the first char lies in the symbol range
        var firstCharExists = (_face.GetFirstChar(out glyphIndex) & 0xF000u) != 0u;
        // find platform id Microsoft, and encoding Symbols
        var hasMicrosoftSymbols = _face.CharMaps != null && _face.CharMaps.Any(
            e =>
            {
                if (e.PlatformId == PlatformId.Microsoft)
                {
                    return e.Encoding == SharpFont.Encoding.MicrosoftSymbol;
                }
                return false;
            });

        // True only when a Microsoft Symbol charmap exists and the first character code has a bit
        // of 0xF000 set, e.g. 0xF020 passes and 0x0020 does not.
        return hasMicrosoftSymbols && firstCharExists;
    }

    public double GetScale()
    {
        // Ratio of line height to character size: a height of 1280 gives 1.25.
        return _face.Size.Metrics.Height.ToDouble() / (GlyphSizeUnit * _scaleFactor);
    }

    public BoundingBox2 GetRowAt(uint glyph)
    {
        GlyphData data;
        // The bool result is ignored, so a glyph without outline still yields a box from its
        // cached advance and the face ascender.
        LoadGlyph(glyph, out data);
        var box = new BoundingBox2();
        // The box runs from the origin to (advance, ascender) over 1024, covering nothing below
        // the baseline.
        var bottomLeft = new Vector2(0d, 0d) / (GlyphSizeUnit * _scaleFactor);
        var topRight = new Vector2(data.Advance, data.Ascender) / (GlyphSizeUnit * _scaleFactor);
        box.Add(bottomLeft);
        box.Add(topRight);
        return box;
    }

    public double GetWidthAt(uint glyph)
    {
        double advance;
        if (!_advanceCache.TryGetValue(glyph, out advance))
        {
            advance = _face.GetAdvance(glyph, SharpFont.LoadFlags.Default).ToDouble();
            _advanceCache[glyph] = advance;
        }
        return advance / (GlyphSizeUnit * _scaleFactor);
    }

    public RenderMode GetRenderMode()
    {
        return RenderMode.Outline;
    }

    protected void LoadCharacter(char character)
    {
        _face.LoadChar(character, SharpFont.LoadFlags.Default, LoadTarget.Normal);
    }

    protected bool LoadGlyph(uint glyph, out GlyphData data)
    {
        // On a miss the slot is loaded and its arrays cloned or rebuilt, so the cache keeps its
        // own copies of the outline.
        if (!_glyphCache.TryGetValue(glyph, out data))
        {
            _face.LoadGlyph(glyph, SharpFont.LoadFlags.Default, LoadTarget.Normal);
            var outline = _face.Glyph.Outline;
            data = new GlyphData
            {
                Ascender = (double)_face.Size.Metrics.Ascender,
                Advance = (double)_face.Glyph.Metrics.HorizontalAdvance,
                ContourEnds = (short[])outline.Contours?.Clone(),
                Points = outline.Points?.Select(e => new FTVector { X = e.X, Y = e.Y }).ToArray(),
                Tags = (byte[])outline.Tags?.Clone()
            };
            _glyphCache[glyph] = data;
        }
        // Unusable only when there are no contours and no positive advance; no contours with
        // advance 256 still returns true.
        if (data.ContourEnds == null && GetWidthAt(glyph) <= 0d)
        {
            return false;
        }
        return true;
    }

    public void FillCounts(uint glyph, int[] counts)
    {
    }

    public uint GetNextIndex(uint glyph)
    {
        return _face.GetCidFromGlyphIndex(glyph);
    }

    public char GetGlyphNameChar(uint glyph)
    {
        if (!_face.HasGlyphNames)
        {
            return '\0';
        }
        return _face.GetGlyphName(glyph, 65536)[0];
    }

    public uint GetCharIndex(char character)
    {
        // FreeType returns 0 for an unmapped character, which CheckGlyph treats as missing.
        return _face.GetCharIndex(character);
    }

    public double GetDistance(uint left, uint right)
    {
        // Only the horizontal kerning is used: -64 gives -0.0625.
        return _face.GetKerning(left, right, KerningMode.Default).X.ToDouble() / (GlyphSizeUnit * _scaleFactor);
    }

    /// <summary>
    /// Loads the glyph passed in into the slot, then reads its metrics from the slot.
    /// </summary>
    public double GetHeightAt(uint glyph)
    {
        _face.LoadGlyph(glyph, SharpFont.LoadFlags.Default, LoadTarget.Normal);
        // Height minus bearing Y is the part below the baseline: 900 and 700 give 200, then about
        // 0.195.
        var r = _face.Glyph.Metrics.Height - _face.Glyph.Metrics.HorizontalBearingY;
        return (double)r / (GlyphSizeUnit * _scaleFactor);
    }

    private PointKind GetPointKind(byte tag)
    {
        // In FreeType tags the low two bits give the type: 0 quadratic control, 2 cubic control;
        // 1, and 3 here, are on-curve.
        int kind = tag & 3;
        if (kind == 0)
        {
            return PointKind.Conic;
        }
        if (kind == 2)
        {
            return PointKind.Cubic;
        }
        return PointKind.OnCurve;
    }

    protected List<Vector2> BuildContourPoints(FTVector[] points, byte[] tags, int first, int last)
    {
        // Each quadratic segment adds 4 interior points and each cubic 9, since the helpers skip t
        // = 0 and t = 1.
        int conicSteps = 5;
        int cubicSteps = 10;
        var result = new List<Vector2>();
        // A contour starting on a control point needs an on-curve start: the last point, or the
        // implied midpoint of last and first.
        if (GetPointKind(tags[first]) == PointKind.Conic)
        {
            if (GetPointKind(tags[last]) == PointKind.OnCurve)
            {
                result.Add(VectorConverter.ToPoint(points[last]));
            }
            else
            {
                result.Add((VectorConverter.ToPoint(points[last]) + VectorConverter.ToPoint(points[first])) * 0.5);
            }
        }
        for (int i = first; i <= last; i++)
        {
            switch (GetPointKind(tags[i]))
            {
                case PointKind.OnCurve:
                    // That last point already served as the start, so it is skipped to avoid a
                    // duplicate.
                    if (i >= last && GetPointKind(tags[first]) == PointKind.Conic)
                    {
                        continue;
                    }
                    result.Add(VectorConverter.ToPoint(points[i]));
                    continue;
                case PointKind.Conic:
                    int next = i == last ? first : i + 1;
                    // Two controls in a row imply an on-curve midpoint, e.g. (0,0) and (10,0) give
                    // (5,0); the curve ends there and the next starts from it.
                    while (i < last && GetPointKind(tags[next]) == PointKind.Conic)
                    {
                        var middle = (VectorConverter.ToPoint(points[next]) + VectorConverter.ToPoint(points[i])) * 0.5;
                        result.AddRange(QuadraticCurve(result.Last(), middle, VectorConverter.ToPoint(points[i]), conicSteps));
                        result.Add(middle);
                        i++;
                        next = i == last ? first : i + 1;
                    }
                    // Otherwise the segment ends at the next point, which the OnCurve case adds
                    // later, or wraps to an on-curve first point.
                    if (i < last || GetPointKind(tags[first]) == PointKind.OnCurve)
                    {
                        result.AddRange(QuadraticCurve(result.Last(), VectorConverter.ToPoint(points[next]), VectorConverter.ToPoint(points[i]), conicSteps));
                        continue;
                    }
                    // Both ends are control points, so the curve closes onto the synthetic start
                    // added before the loop.
                    result.AddRange(QuadraticCurve(result.Last(), result.First(), VectorConverter.ToPoint(points[last]), conicSteps));
                    continue;
                case PointKind.Cubic:
                    // Points i and i+1 are controls and the end is i+2, or first when i+1 is last;
                    // i++ skips the second control.
                    int end = i + 1 == last ? first : i + 2;
                    result.AddRange(CubicCurve(result.Last(), VectorConverter.ToPoint(points[end]), VectorConverter.ToPoint(points[i]), VectorConverter.ToPoint(points[i + 1]), cubicSteps));
                    i++;
                    continue;
            }
        }
        return result;
    }

    /// <summary>
    /// The end point comes before the control: p0 (0,0), p1 (1,2), p2 (2,0) at t = 0.5 give (1,1).
    /// </summary>
    protected List<Vector2> QuadraticCurve(Vector2 p0, Vector2 p2, Vector2 p1, int steps)
    {
        var r = new List<Vector2>();
        for (var i = 1; i < steps; i++)
        {
            var t = (double)i / steps;
            r.Add(p0 * (1 - t) * (1 - t) + p1 * 2 * (1 - t) * t + p2 * t * t);
        }
        return r;
    }

    protected List<Vector2> CubicCurve(Vector2 p0, Vector2 p3, Vector2 p1, Vector2 p2, int steps)
    {
        var r = new List<Vector2>();
        for (var i = 1; i < steps; i++)
        {
            var t = (double)i / steps;
            r.Add(p0 * (1 - t) * (1 - t) * (1 - t) + p1 * 3 * (1 - t) * (1 - t) * t + p2 * 3 * (1 - t) * t * t + p3 * t * t * t);
        }
        return r;
    }

    public List<List<Vector2>> GetGroupsAt(uint glyph)
    {
        GlyphData data;
        LoadGlyph(glyph, out data);
        var polygons = new List<List<Vector2>>();
        // A glyph without contours, or with at most one point, yields an empty list.
        if (data.ContourEnds != null)
        {
            if (data.Points.Length <= 1)
            {
                return polygons;
            }
            // ContourEnds holds each contour's last index: ends 3 and 7 give contours 0-3 and 4-7.
            var first = 0;
            for (var j = 0; j < data.ContourEnds.Length; j++)
            {
                var polygon = BuildContourPoints(data.Points, data.Tags, first, data.ContourEnds[j]);
                polygon = polygon.Select(ScalePoint).ToList();
                var simplified = RemoveDuplicatePoints(polygon);
                polygons.Add(simplified);
                first = data.ContourEnds[j] + 1;
            }
            if (_isSmoothEnabled)
            {
                var x = new PathSet(polygons);
                // With Smooth set, all contours are offset together by 0.01 with miter joins and
                // replaced by the result.
                polygons = x.Offset(0.01, 8, OffsetJoin.Miter, CornerStyle.Closed).ToPointLists();
            }
        }
        return polygons;
    }

    protected List<Vector2> RemoveDuplicatePoints(List<Vector2> polygon)
    {
        var result = new List<Vector2>();
        if (polygon.Count > 0)
        {
            result.Add(polygon[0]);
            for (var j = 1; j < polygon.Count; j++)
            {
                // Points are compared with their input predecessor, not the last kept one, so a
                // run of tiny steps is dropped even if it adds up.
                if (polygon[j].DistanceSquared(polygon[j - 1]) > Tolerance)
                {
                    result.Add(polygon[j]);
                }
            }
            // The polygon is treated as closed, so trailing copies of the first point go; at least
            // one point remains.
            while (result.Count > 1 && result.Last().DistanceSquared(result[0]) <= Tolerance)
            {
                result.RemoveAt(result.Count - 1);
            }
        }
        return result;
    }

    public bool TryResolve(PathLabel label, bool silent, out string error)
    {
        error = string.Empty;
        // Code mode uses code points directly as glyph indices and accepts glyph 0; text mode maps
        // through the charmap.
        if (label.UsesCodes)
        {
            for (int i = 0; i < label.CodePoints.Count; i++)
            {
                uint glyph = (uint)label.CodePoints[i];
                if (!CheckGlyph(glyph, label.UsesCodes, out error, silent))
                {
                    return false;
                }
            }
        }
        else
        {
            // Splitting on '\n' leaves any '\r', which is checked like other characters; blank
            // lines are skipped.
            foreach (string line in label.Text.Split(new char[] { '\n' }))
            {
                if (line.Trim() == string.Empty)
                {
                    continue;
                }
                for (int i = 0; i < line.Length; i++)
                {
                    uint glyph = GetCharIndex(line[i]);
                    if (!CheckGlyph(glyph, label.UsesCodes, out error, silent))
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    public bool TryResolve(string text, out string error)
    {
        error = string.Empty;
        foreach (string line in text.Split(new char[] { '\n' }))
        {
            if (line.Trim() == string.Empty)
            {
                continue;
            }
            for (int i = 0; i < line.Length; i++)
            {
                uint glyph = GetCharIndex(line[i]);
                if (!CheckGlyph(glyph, false, out error, false))
                {
                    return false;
                }
            }
        }
        return true;
    }

    private bool CheckGlyph(uint glyph, bool usesCodes, out string error, bool silent)
    {
        error = string.Empty;
        // Glyph 0 fails without an error message.
        if (!usesCodes && glyph == 0u)
        {
            return false;
        }
        try
        {
            GlyphData data;
            return LoadGlyph(glyph, out data);
        }
        catch (FreeTypeException ex)
        {
            // ExecutionTooLong never yields a message; other errors do unless silent.
            if (ex.Error != Error.ExecutionTooLong && !silent)
            {
                error = ResourceStringLoader.LookupString(1372480604) + ex.Message;
            }
            return false;
        }
    }

    private Vector2 ScalePoint(Vector2 point)
    {
        return new Vector2(point.X / _scaleFactor, point.Y / _scaleFactor);
    }

    private enum PointKind
    {
        OnCurve,
        Conic,
        Cubic
    }

    /// <summary>
    /// Unscaled ascender and advance plus the outline arrays, with Tags parallel to Points and null
    /// when absent.
    /// </summary>
    protected sealed class GlyphData
    {
        public double Ascender;
        public double Advance;
        public short[] ContourEnds;
        public FTVector[] Points;
        public byte[] Tags;
    }
}
