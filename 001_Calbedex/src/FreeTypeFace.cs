using SharpFont;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

internal sealed class FreeTypeFace : IGeometryReader
{
    /// <summary>
    /// Precomputed horizontal advance values cache.
    /// </summary>
    private readonly Dictionary<uint, double> _precomputedHorizontalAdvanceCache = new Dictionary<uint, double>();

    /// <summary>
    /// Precomputed upem font glyph outlines cache.
    /// </summary>
    private readonly Dictionary<uint, GlyphData> _upemOutlineCache = new Dictionary<uint, GlyphData>();

    /// <summary>
    /// FreeType face instance.
    /// </summary>
    private Face _freeTypeFace;

    /// <summary>
    /// Last known FreeType1 pixel size.
    /// </summary>
    private double _lastPixelSize;

    /// <summary>
    /// Whether the flattened contours are smoothed afterwards.
    /// </summary>
    private bool _smoothCurves;

    public bool Enabled;





    /// <summary>
    /// Tolerance for floating point errors in some internal calculations.
    /// </summary>
    protected static double flatnessTolerance = 1.0E-06;


    #region Constructors


    public FreeTypeFace(Library library, uint unitsPerPixel, byte[] fontData, FontFlags fontParserFlags)
    {
        // This is the 16.16 fixed-point value of 1.0, which FTMatrix expects.
        double fixedPointGranularity = 65536.0;


        #region Create face from raw font data


        _freeTypeFace = new Face(library, fontData, 0);


        #endregion
        #region Apply font rendering settings


        // This must be set before SetCharSize, because the size and all later normalizations are
        // derived from it.
        _lastPixelSize = 1.0;

        // Only scalable outline fonts are accepted. Bitmap-only faces throw here, before any size
        // is set.
        if (!_freeTypeFace.IsScalable)
        {
            throw new FontException(StringResolver.Resolve(539547533) + _freeTypeFace.FamilyName + StringResolver.Resolve(539547521));
        }

        // The character size is 1024 * _lastPixelSize in 26.6 units. Every metric below is divided
        // by the same product, so results are relative to the character size. For example, an
        // advance of 512 gives 0.5.
        _freeTypeFace.SetCharSize((Fixed26Dot6)(1024 * _lastPixelSize), (Fixed26Dot6)(1024 * _lastPixelSize), unitsPerPixel, unitsPerPixel);


        if ((fontParserFlags & FontFlags.IsOblique) != 0)
        {
            // The font is italic/obliqued at 18 degrees to the right.
            FTMatrix transformMatrix = new FTMatrix((int)fixedPointGranularity, (int)(fixedPointGranularity * 0.3333333333333333), 0, (int)fixedPointGranularity);
            _freeTypeFace.SetTransform(transformMatrix);
        }


        _smoothCurves = (fontParserFlags & FontFlags.EnableSmoothing) != 0;


        #endregion
    }

    #endregion


    #region Font info


    /// <summary>
    /// Releases the FreeType face unless it has been disposed already.
    /// </summary>
    public void Clear()
    {
        // Checking IsDisposed lets Clear be called more than once.
        if (!_freeTypeFace.IsDisposed)
        {
            _freeTypeFace.Dispose();
        }
    }

    /// <summary>
    /// Gets a value indicating whether the font is italic.
    /// </summary>
    /// <returns></returns>
    public bool IsLoaded()
    {
        return (_freeTypeFace.StyleFlags & StyleFlags.Italic) != 0;
    }

    /// <summary>
    /// Gets a value indicating whether the font is bold.
    /// </summary>
    /// <returns></returns>
    public bool HasFeature()
    {
        return (_freeTypeFace.StyleFlags & StyleFlags.Bold) != 0;
    }

    /// <summary>
    /// Gets the index of the face within the font file.
    /// </summary>
    /// <returns>
    /// Face index.
    /// </returns>
    public int GetFaceIndex()
    {
        return _freeTypeFace.FaceIndex;
    }

    /// <summary>
    /// Sets the index of character map to use to interpret unicode.
    /// </summary>
    /// <param name="index">
    /// Index of character map.
    /// </param>
    public void SelectCharmap(int index)
    {
        // An out-of-range index is ignored, and the current charmap stays selected.
        if (_freeTypeFace.CharmapsCount > index)
        {
            _freeTypeFace.SetCharmap(_freeTypeFace.CharMaps[index]);
        }
    }

    /// <summary>
    /// Gets the number of character maps available in this font.
    /// </summary>
    /// <returns>
    /// The number of character map available in this font.
    /// </returns>
    public int GetCharmapCount()
    {
        return _freeTypeFace.CharmapsCount;
    }

    /// <summary>
    /// Gets the index of the selected character map, or -1 when none is selected.
    /// </summary>
    public int GetCharmapIndex()
    {
        return _freeTypeFace.CharMap?.GetCharmapIndex() ?? -1;
    }

    /// <summary>
    /// Gets a value indicating whether this font is a symbol font, i.e. has a Microsoft symbol character map and its first character lies in the symbol range.
    /// </summary>
    /// <returns>
    /// <c>true</c> if it is a symbol font or false else.
    /// </returns>
    public bool HasUnicodeCharmap()
    {
        // This tests whether the first mapped character code has any of bits 12 to 15 set. For
        // example, 0xF020 passes and 0x0020 does not.
        bool availableFirstChar = (_freeTypeFace.GetFirstChar(out uint _) & 0xF000u) != 0;
        // Both conditions must hold: a Microsoft symbol-encoded charmap must exist, and the first
        // character must lie in the high range.
        bool isolateScript = _freeTypeFace?.CharMaps?.Any(x => x.PlatformId == SharpFont.TrueType.PlatformId.Microsoft && x.Encoding == Encoding.MSSymbol) ?? false;

        return isolateScript && availableFirstChar;
    }

    /// <summary>
    /// Gets the line height of the font relative to the character size.
    /// </summary>
    /// <returns>
    /// Relative line height of the font.
    /// </returns>
    public double GetTolerance()
    {
        // Divided by the same 1024 * _lastPixelSize as the character size, so a height of 1229
        // gives about 1.2.
        return _freeTypeFace.Size.Metrics.Height.ToDouble() / (1024.0 * _lastPixelSize);
    }

    /// <summary>
    /// Gets the bounding box of the glyph with the given character index.
    /// </summary>
    /// <param name="characterIndex">
    /// Character index of glyph.
    /// </param>
    /// <returns>
    /// Bounding box of glyph according to metric returned by FreeType.
    /// </returns>
    public Bounds GetFace(uint characterIndex)
    {
        LoadGlyphData(characterIndex, out GlyphData outline);
        Bounds boundingRect = new Bounds();

        // The box spans from the baseline up to the face ascender and from zero to the glyph's
        // advance. It does not use the outline's actual extent.
        double outlineMaxY = outline.ascender;

        double minX = 0.0;
        double maxX = outline.horizontalAdvance;

        // Both corners are scaled by the same character size as the other metrics.
        Point2D boundingMin = new Point2D(minX, 0.0) / (1024.0 * _lastPixelSize);
        Point2D boundingMax = new Point2D(maxX, outlineMaxY) / (1024.0 * _lastPixelSize);

        boundingRect.Expand(boundingMin);
        boundingRect.Expand(boundingMax);

        return boundingRect;
    }

    /// <summary>
    /// Gets the character space of the glyph with the given character index.
    /// </summary>
    /// <param name="characterIndex">
    /// Character index to get advance of.
    /// </param>
    /// <returns>
    /// Metric scale horizontal advance value.
    /// </returns>
    public double GetVertexX(uint characterIndex)
    {
        // Get/Lookup cached horizontal advance value for given character index.
        if (!_precomputedHorizontalAdvanceCache.TryGetValue(characterIndex, out double horizontalAdvance))
        {
            // Cache miss, get horizontal advance value from FreeType and store for any possible future reference.
            horizontalAdvance = _freeTypeFace.GetAdvance(characterIndex, LoadFlags.Default).ToDouble();
            // Advances are cached per glyph index for the lifetime of the face.
            _precomputedHorizontalAdvanceCache[characterIndex] = horizontalAdvance;
        }

        // 1024.0 * _lastPixelSize is the charWidth/charHeight value of the Face.
        return horizontalAdvance / (1024.0 * _lastPixelSize);
    }

    /// <summary>
    /// Gets the kind of this font.
    /// </summary>
    /// <returns>
    /// Always returns <see cref="FontKind.One"/>.
    /// </returns>
    public FontKind GetHeader()
    {
        return FontKind.One;
    }


    #endregion


    #region FreeType font utility functions


    /// <summary>
    /// Lets FreeType(2) load set/load the character identified by given Unicode code point.
    /// </summary>
    /// <param name="characterCodePoint">
    /// Unicode code point of character to load.
    /// </param>
    protected void LoadChar(char characterCodePoint)
    {
        _freeTypeFace.LoadChar(characterCodePoint, LoadFlags.Default, LoadTarget.Normal);
    }

    /// <summary>
    /// Lets FreeType (2) load the character with the given character index, and updates the provided <paramref name="outline"/> object with the necessary data from FreeType2 to render the glyph.
    /// </summary>
    /// <param name="characterIndex">
    /// Index of character to load and render.
    /// </param>
    /// <param name="outline">
    /// Object the cache the necessary data from FreeType in to be able to render the glyph.
    /// </param>
    protected bool LoadGlyphData(uint characterIndex, out GlyphData outline)
    {
        // Outlines are cached per glyph index and are never evicted. The copies taken below keep
        // the data valid after FreeType loads another glyph into its slot.
        if (!_upemOutlineCache.TryGetValue(characterIndex, out outline))
        {
            _freeTypeFace.LoadGlyph(characterIndex, LoadFlags.Default, LoadTarget.Normal);

            outline = new GlyphData
            {
                ascender = (double)_freeTypeFace.Size.Metrics.Ascender,
                horizontalAdvance = (double)_freeTypeFace.Glyph.Metrics.HorizontalAdvance,
                contourEnds = (short[])_freeTypeFace.Glyph.Outline.Contours?.Clone(),
                points = _freeTypeFace.Glyph.Outline.Points?.Select(x => new SharpFont.FTVector() { X = x.X, Y = x.Y }).ToArray(),
                tags = (byte[])_freeTypeFace.Glyph.Outline.Tags?.Clone()
            };

            this._upemOutlineCache[characterIndex] = outline;
        }

        // A glyph counts as loadable if it has an outline or a positive advance, so blank glyphs
        // such as a space still pass.
        return (outline.contourEnds != null || this.GetVertexX(characterIndex) > 0);
    }


    #endregion





    /// <summary>
    /// Glyph substitution is not provided by the FreeType face; calling this method has no effect.
    /// </summary>
    /// <param name="characterIndex">
    /// unused parameter.
    /// </param>
    /// <param name="nextIndices">
    /// unused parameter
    /// </param>
    public void ApplySubstitutions(uint characterIndex, int[] nextIndices)
    {
    }

    /// <summary>
    /// Gets the Character ID (CID) for the given glyph ID.
    /// </summary>
    /// <param name="glyphIndex">
    /// Index of the glyph to look up
    /// </param>
    /// <returns>
    /// Character ID (CID) for the specified glyph. Or 0 if no value exists.
    /// </returns>
    public uint GetCidFromGlyphIndex(uint glyphIndex)
    {
        return _freeTypeFace.GetCidFromGlyphIndex(glyphIndex);
    }

    /// <summary>
    /// Gets the first character of the name of a glyph from the font using its glyph index.
    /// </summary>
    /// <param name="glyphIndex">
    /// Index of glyph to look up name for.
    /// </param>
    /// <returns>
    /// The first character of the glyph name, or '\0' if the font has no glyph names.
    /// </returns>
    public char GetCharAt(uint glyphIndex)
    {
        if (!_freeTypeFace.HasGlyphNames)
        {
            return '\0';
        }

        // Only the first character of the glyph name is returned. GetGlyphName is given a buffer
        // size of 65536.
        return _freeTypeFace.GetGlyphName(glyphIndex, 65536)[0];
    }

    /// <summary>
    /// Gets the glyph index for the given Unicode character using the current character map.
    /// </summary>
    /// <param name="characterCodePoint">
    /// 	Unicode codepoint to look up.
    /// </param>
    /// <returns>
    /// Index of the glyph.
    /// </returns>
    public uint GetIndex(char characterCodePoint)
    {
        return _freeTypeFace.GetCharIndex(characterCodePoint);
    }

    /// <summary>
    /// Gets the horizontal kerning distance between two given glyph indices.
    /// </summary>
    /// <param name="leftCharacterIndex">
    /// Left side character index for kerning distance.
    /// </param>
    /// <param name="rightCharacterIndex">
    /// Right side character index for kerning distance.
    /// </param>
    /// <returns>
    /// Kerning distance.
    /// </returns>
    public double Measure(uint leftCharacterIndex, uint rightCharacterIndex)
    {
        // Kerning is normalized by the same character size as the advances, so it can be added to
        // them directly.
        return _freeTypeFace.GetKerning(leftCharacterIndex, rightCharacterIndex, KerningMode.Default).X.ToDouble() / (1024.0 * _lastPixelSize);
    }

    /// <summary>
    /// Gets the height of the currently loaded glyph below its horizontal bearing.
    /// </summary>
    /// <param name="characterIndex">
    /// unused parameter.
    /// </param>
    /// <returns>
    /// Glyph height.
    /// </returns>
    public double GetLength(uint characterIndex)
    {
        // Loads the glyph for characterIndex into FreeType's slot, then reads its metrics from it.
        _freeTypeFace.LoadGlyph(characterIndex, LoadFlags.Default, LoadTarget.Normal);
        return (double)(_freeTypeFace.Glyph.Metrics.Height - _freeTypeFace.Glyph.Metrics.HorizontalBearingY) / (1024.0 * _lastPixelSize);
    }





    /// <summary>
    /// Gets the point kind for the given outline tag value.
    /// </summary>
    /// <param name="tagValue">
    /// The tag value to convert.
    /// </param>
    /// <returns>
    /// Point kind.
    /// </returns>
    private PointTag GetCurveTypeForTag(byte tagValue)
    {
        // Only the two low tag bits matter. 0 is a conic control point, 2 is a cubic control
        // point, and 1 or 3 is treated as on-curve.
        int tag = tagValue & 3;
        if (tag == 0)
        {
            return PointTag.Conic;
        }
        else if (tag == 2)
        {
            return PointTag.Cubic;
        }
        else
        {
            return PointTag.OnCurve;
        }
    }

    /// <summary>
    /// For a mostly TrueType contour compliant with the FreeType standard, calculates points between off-curve points to create a connected set of points.
    /// </summary>
    /// <param name="inputPoints">
    /// The currently input-processed point list of one contour.
    /// </param>
    /// <param name="inputTags">
    /// List of tags corresponding with the respective points.
    /// </param>
    /// <param name="startPointIndex">
    /// Starting point index of the current contour in the input points and input tags list.
    /// </param>
    /// <param name="endPointIndex">
    /// End point index of the current contour starting at <paramref name="startPointIndex"/> in the input points and input tags list.
    /// </param>
    /// <returns>
    /// Converted point list.
    /// </returns>
    protected List<Point2D> FlattenContour(SharpFont.FTVector[] inputPoints, byte[] inputTags, int startPointIndex, int endPointIndex)
    {
        List<Point2D> outputPoints = new List<Point2D>();

        // Convert start off-curve to on-curve.
        if (GetCurveTypeForTag(inputTags[startPointIndex]) == PointTag.Conic)
        {
            // FlattenContour calls outputPoints.Last(), so the output list must not be empty
            // before the first curve is drawn. When the contour starts with a conic control point,
            // a starting anchor is seeded from the contour's last point.
            if (GetCurveTypeForTag(inputTags[endPointIndex]) == PointTag.OnCurve)
            {
                outputPoints.Add(FreeTypeExtensions.ToVector2(inputPoints[endPointIndex]));
            }
            else
            {
                // Two neighbouring off-curve points imply an on-curve point halfway between them.
                // For example, (0,0) and (10,4) give (5,2).
                outputPoints.Add((FreeTypeExtensions.ToVector2(inputPoints[endPointIndex]) + FreeTypeExtensions.ToVector2(inputPoints[startPointIndex])) * 0.5);
            }
        }

        for (int iterationPointIndex = startPointIndex; iterationPointIndex <= endPointIndex; iterationPointIndex++)
        {
            switch (GetCurveTypeForTag(inputTags[iterationPointIndex]))
            {
                case PointTag.OnCurve:    // on-curve point.
                    // A closing on-curve point is skipped when the contour starts off-curve,
                    // because the pre-loop step already emitted the closing point (or a midpoint)
                    // as the first output point; adding it again would duplicate it.
                    if (iterationPointIndex >= endPointIndex && GetCurveTypeForTag(inputTags[startPointIndex]) == PointTag.Conic)
                    {
                        break;
                    }

                    outputPoints.Add(FreeTypeExtensions.ToVector2(inputPoints[iterationPointIndex]));
                    break;

                case PointTag.Conic:    // quadratic control point.
                    int nextPointIndex = iterationPointIndex == endPointIndex ? startPointIndex : iterationPointIndex + 1;

                    // Consecutive conic control points imply an on-curve point at their midpoint.
                    // Each pair becomes one quadratic piece that ends at that midpoint, and the
                    // loop moves on. The check against endPointIndex stops the walk at the
                    // contour's last point instead of wrapping around.
                    while (iterationPointIndex < endPointIndex && GetCurveTypeForTag(inputTags[nextPointIndex]) == PointTag.Conic)
                    {
                        Point2D onCurvePoint = (FreeTypeExtensions.ToVector2(inputPoints[nextPointIndex]) + FreeTypeExtensions.ToVector2(inputPoints[iterationPointIndex])) * 0.5;
                        // Five segments give four interior points at t = 0.2, 0.4, 0.6 and 0.8.
                        // The segment ends at onCurvePoint, which is added explicitly on the next
                        // line.
                        List<Point2D> middlePoints = QuadraticCurvePoints(outputPoints.Last(), onCurvePoint, FreeTypeExtensions.ToVector2(inputPoints[iterationPointIndex]), 5);

                        outputPoints.AddRange(middlePoints);
                        outputPoints.Add(onCurvePoint);

                        iterationPointIndex += 1;
                        nextPointIndex = iterationPointIndex == endPointIndex ? startPointIndex : iterationPointIndex + 1;
                    }

                    // The last conic of the contour can end at the next point directly when that
                    // point is not the wrap-around start, or when the start is on-curve. Otherwise
                    // the start was replaced by a synthesized point, handled below.
                    if (iterationPointIndex < endPointIndex || GetCurveTypeForTag(inputTags[startPointIndex]) == PointTag.OnCurve)
                    {
                        List<Point2D> middlePoints = QuadraticCurvePoints(outputPoints.Last(), FreeTypeExtensions.ToVector2(inputPoints[nextPointIndex]), FreeTypeExtensions.ToVector2(inputPoints[iterationPointIndex]), 5);
                        outputPoints.AddRange(middlePoints);
                    }
                    else
                    {
                        // Closing case: the contour began off-curve, so the curve ends at the
                        // first output point, which is the point emitted before the loop. That
                        // point is either the closing on-curve point or the midpoint of the last
                        // and first points.
                        List<Point2D> middlePoints = QuadraticCurvePoints(outputPoints.Last(), outputPoints.First(), FreeTypeExtensions.ToVector2(inputPoints[endPointIndex]), 5);
                        outputPoints.AddRange(middlePoints);
                    }

                    break;

                case PointTag.Cubic: // cubic control point.
                    // A cubic segment uses two consecutive control points. The end point is two
                    // indices ahead, or wraps to the contour start when the second control point
                    // is the last point of the contour.
                    int nextControlPointIndex = iterationPointIndex + 1 == endPointIndex ? startPointIndex : iterationPointIndex + 2;

                    // Ten segments yield nine interior points at t = 0.1 through 0.9. The end
                    // anchor itself is added later, when the loop reaches it as an on-curve point.
                    List<Point2D> middlePointsForCubicCurve = CubicCurvePoints(outputPoints.Last(), FreeTypeExtensions.ToVector2(inputPoints[nextControlPointIndex]), FreeTypeExtensions.ToVector2(inputPoints[iterationPointIndex]), FreeTypeExtensions.ToVector2(inputPoints[iterationPointIndex + 1]), 10);
                    outputPoints.AddRange(middlePointsForCubicCurve);
                    // Skips the second cubic control point, which was consumed together with the
                    // first.
                    iterationPointIndex += 1;
                    break;
            }
        }

        return outputPoints;
    }

    /// <summary>
    /// Calculates the points between the given point <paramref name="start"/> and <paramref name="end"/> using a quadratic bezier with the control point <paramref name="control"/>.
    /// </summary>
    /// <param name="start">
    /// First anchor point.
    /// </param>
    /// <param name="end">
    /// Second anchor point.
    /// </param>
    /// <param name="control">
    /// Control point.
    /// </param>
    /// <param name="numberOfCurveSegments">
    /// Number of curve segments.
    /// </param>
    /// <returns>
    /// One-dimensional array of points between the first and second anchor point in the specified curve number of curve segments defined by the quadratic bezier curve
    /// </returns>
    protected List<Point2D> QuadraticCurvePoints(Point2D start, Point2D end, Point2D control, int numberOfCurveSegments)
    {
        List<Point2D> points = new List<Point2D>();
        for (int i = 1; i < numberOfCurveSegments; i++)
        {
            double percentage = (double)i / (double)numberOfCurveSegments;
            // The bezier parameter runs over i / n for i = 1 to n - 1, so neither endpoint is
            // included.
            Point2D newPoint = (start * (1.0 - percentage) * (1.0 - percentage)) + ((control * 2.0) * (1.0 - percentage) * percentage) + (end * percentage * percentage);

            points.Add(newPoint);
        }

        return points;
    }

    /// <summary>
    /// Calculates the points between the given point <paramref name="start"/> and <paramref name="end"/> using a cubic bezier with the control points <paramref name="control1"/> and <paramref name="control2"/>.
    /// </summary>
    /// <param name="start">
    /// First anchor point.
    /// </param>
    /// <param name="end">
    /// Second anchor point.
    /// </param>
    /// <param name="control1">
    /// First control point.
    /// </param>
    /// <param name="control2">
    /// Second control point.
    /// </param>
    /// <param name="numberOfCurveSegments">
    /// Number of curve segments.
    /// </param>
    /// <returns>
    /// One-dimensional array of points between the first and second anchor point in the specified number of curve segments defined by the cubic bezier curve
    /// </returns>
    protected List<Point2D> CubicCurvePoints(Point2D start, Point2D end, Point2D control1, Point2D control2, int numberOfCurveSegments)
    {
        List<Point2D> points = new List<Point2D>();
        for (int i = 1; i < numberOfCurveSegments; i++)
        {
            double percentage = (double)i / (double)numberOfCurveSegments;
            Point2D newPoint = (start * (1.0 - percentage) * (1.0 - percentage) * (1.0 - percentage)) + (control1 * 3.0 * (1.0 - percentage) * (1.0 - percentage) * percentage) + (control2 * 3.0 * (1.0 - percentage) * percentage * percentage) + (end * percentage * percentage * percentage);

            points.Add(newPoint);
        }

        return points;
    }

    /// <summary>
    /// Gets the discrete outline values for the given character index.
    /// </summary>
    /// <param name="characterIndex">
    /// Character index of glyph to get values of.
    /// </param>
    /// <returns>
    /// Glyph outline for the specified glyph; empty if no data is available.
    /// </returns>
    public List<List<Point2D>> GetSegments(uint characterIndex)
    {
        LoadGlyphData(characterIndex, out GlyphData outline);

        List<List<Point2D>> pointsContours = new List<List<Point2D>>();
        if (outline.contourEnds != null)
        {
            // An outline with zero or one point cannot form a contour, so nothing is returned for
            // it.
            if (outline.points.Length <= 1)
            {
                return pointsContours;
            }

            int startContour = 0;
            for (int contourIndex = 0; contourIndex < outline.contourEnds.Length; contourIndex++)
            {
                // contourEnds holds inclusive end indices. The next contour starts one index past
                // the previous end.
                List<Point2D> newPoints = FlattenContour(outline.points, outline.tags, startContour, outline.contourEnds[contourIndex]);
                // This runs before RemoveDuplicates, so the tolerance applies to scaled
                // coordinates.
                newPoints = newPoints.Select(new Func<Point2D, Point2D>(ConvertInvertedDensePointToUnitSpaceDensePoint)).ToList();

                List<Point2D> validatedNewPoints = RemoveDuplicates(newPoints);

                pointsContours.Add(validatedNewPoints);
                startContour = outline.contourEnds[contourIndex] + 1;
            }

            if (_smoothCurves)
            {
                PolygonSet curveSmoother = new PolygonSet(pointsContours);
                // When smoothing is enabled, every contour is replaced by the smoothed polygon
                // set. The number and order of contours may therefore differ from the font's
                // contours.
                pointsContours = curveSmoother.Offset(0.01, 8, aba.Cubic, bjm.SimpleCurveSmooth).ToNestedPoints();
            }
        }

        return pointsContours;
    }

    /// <summary>
    /// Validates that there are no line-degenerating points in the given points and returns a modified collection with the appropriate points removed.
    /// </summary>
    /// <param name="list">
    /// List of points in the contour to validate.
    /// </param>
    /// <returns>
    /// List of points <paramref name="list"/> without any points that are too close to each other creating a line-degenerative contour state.
    /// </returns>
    protected List<Point2D> RemoveDuplicates(List<Point2D> list)
    {
        List<Point2D> list2 = new List<Point2D>();
        if (list.Count > 0)
        {
            list2.Add(list[0]);
            for (int i = 1; i < list.Count; i++)
            {
                // A point is kept only when its distance from the previous original point, not
                // from the last kept point, exceeds flatnessTolerance (1e-6).
                if (list[i].cnh(list[i - 1]) > flatnessTolerance)
                {
                    list2.Add(list[i]);
                }
            }

            // After consecutive near-duplicates are removed, trailing points that coincide with
            // the first point are dropped, so the contour does not close onto itself twice. At
            // least one point is always kept.
            while (list2.Count > 1 && list2.Last().cnh(list2[0]) <= flatnessTolerance)
            {
                list2.RemoveAt(list2.Count - 1);
            }
        }

        return list2;
    }


    /// <summary>
    /// Takes a text and verifies that all characters in that text are available in the font if one wants to render those characters.
    /// </summary>
    /// <param name="measureItem">
    /// Measure item to check the font compliance for.
    /// </param>
    /// <param name="measureIsoChars">
    /// Whether error messages for glyphs that could not be loaded are suppressed.
    /// </param>
    /// <param name="missingChars">
    /// Output parameter receiving an error message if a glyph could not be loaded.
    /// </param>
    /// <returns></returns>
    public bool TryRead(TextLabel measureItem, bool measureIsoChars, out string missingChars)
    {
        missingChars = string.Empty;

        // Main function logic.
        if (measureItem.UseCharCodes)
        {
            // Use character indices
            for (int i = 0; i < measureItem.CharCodes.Count; i++)
            {
                uint characterIndex = (uint)measureItem.CharCodes[i];
                // missingChars is overwritten on every call, so it holds the message from the
                // failing glyph only.
                if (!VerifyGlyphAvailabilityAndCollectErrors(characterIndex, measureItem.UseCharCodes, out missingChars, measureIsoChars))
                {
                    return false;
                }
            }
        }
        else
        {
            // Splitting only on '\n' leaves any '\r' in the line, where it is checked as a
            // character.
            string[] measureLines = measureItem.Text.Split('\n');

            foreach (string measureString in measureLines)
            {
                // Blank or whitespace-only lines are skipped entirely. Their characters, including
                // spaces and tabs, are never checked.
                if (measureString.Trim() == string.Empty)
                {
                    continue;
                }

                for (int j = 0; j < measureString.Length; j++)
                {
                    char glyph = measureString[j];
                    uint characterIndex = GetIndex(glyph);

                    if (!VerifyGlyphAvailabilityAndCollectErrors(characterIndex, measureItem.UseCharCodes, out missingChars, measureIsoChars))
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Takes a text and verifies that all characters in that text are available in the font.
    /// <see cref="FreeTypeFace"/> instances only support rendering Unicode encoded text characters.
    /// </summary>
    /// <param name="text">
    /// The text to check.
    /// </param>
    /// <param name="missingChars">
    /// Out parameter receiving an error message if a glyph could not be loaded.
    /// </param>
    /// <returns>
    /// <c>true</c> if font contains all characters in given text, <c>false</c> else.
    /// </returns>
    public bool TryReadByName(string text, out string missingChars)
    {
        missingChars = string.Empty;

        // Main function logic.
        {
            string[] measureLines = text.Split('\n');

            foreach (string measureString in measureLines)
            {
                if (measureString.Trim() == string.Empty)
                {
                    continue;
                }

                for (int j = 0; j < measureString.Length; j++)
                {
                    char glyph = measureString[j];
                    uint characterIndex = GetIndex(glyph);

                    if (!VerifyGlyphAvailabilityAndCollectErrors(characterIndex, false, out missingChars, false))
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    private bool VerifyGlyphAvailabilityAndCollectErrors(uint characterIndex, bool shouldMeasureIsChars, out string missingChars, bool supressErrors)
    {
        missingChars = string.Empty;
        // In text mode, glyph index 0 means the charmap has no glyph for the character, so the
        // check fails without loading anything. In char-code mode, index 0 is loaded like any
        // other index.
        if (!shouldMeasureIsChars && characterIndex == 0)
        {
            return false;
        }

        try
        {
            return LoadGlyphData(characterIndex, out _);
        }
        catch (FreeTypeException ex)
        {
            // A hinting timeout fails the check without setting an error message, even when errors
            // are not suppressed.
            if (ex.Error == SharpFont.Error.ExecutionTooLong)
            {
                return false;
            }

            if (!supressErrors)
            {
                // Only the first failing glyph is reported, because the callers return on the
                // first failure.
                missingChars = StringResolver.Resolve(539547625) + ex.Message;
            }

            return false;
        }
    }

    /// <summary>
    /// Scales a point of the loaded outline by the current pixel size.
    /// </summary>
    /// <param name="invertedPoint">
    /// The point as read in <see cref="GetSegments(uint)"/>.
    /// </param>
    /// <returns>
    /// The point with both coordinates divided by the current pixel size.
    /// </returns>
    private Point2D ConvertInvertedDensePointToUnitSpaceDensePoint(Point2D invertedPoint)
    {
        double x = invertedPoint.X;
        // Both axes are divided by _lastPixelSize, which stays 1.0 after construction.
        return new Point2D(x / this._lastPixelSize, invertedPoint.Y / this._lastPixelSize);
    }

    private enum PointTag
    {
        /// <summary>
        /// Point on the curve.
        /// </summary>
        OnCurve = 0,

        /// <summary>
        /// Off-curve control point of a quadratic bezier curve.
        /// </summary>
        Conic = 1,

        /// <summary>
        /// Off-curve control point of a cubic bezier curve.
        /// </summary>
        Cubic = 2
    }


    /// <summary>
    /// A class for an outline cache for a specific UPEM distanced typographically scaled glyph.
    /// </summary>
    protected sealed class GlyphData
    {
        /// <summary>
        /// Ascender of the face, used as maximum extent on y.
        /// </summary>
        public double ascender;

        /// <summary>
        /// Horizontal advance, used as maximum extent on x.
        /// </summary>
        public double horizontalAdvance;

        /// <summary>
        /// Stored significant contour endpoints from FreeType data.
        /// </summary>
        public short[] contourEnds;

        /// <summary>
        /// Stored anchor point array from FreeType data.
        /// </summary>
        public SharpFont.FTVector[] points;

        /// <summary>
        /// Stored anchor tags from FreeType data.
        /// </summary>
        public byte[] tags;
    }
}
