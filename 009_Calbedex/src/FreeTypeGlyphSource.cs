/*
 * Wraps a SharpFont face loaded from an in-memory font buffer and serves metrics, kerning, glyph
 * lookup and outline polygons. Metrics and kerning are divided by the same 1024 × _capHeight
 * factor used to size the face. Outline data is copied once per code into _glyphCache and advances
 * into _horizontalAdvance, so repeated queries avoid reloading the FreeType glyph slot.
 * ReadNestedRows turns a cached outline into point lists by walking each contour with
 * BuildContourPoints and sampling its quadratic and cubic segments. It then drops near-duplicate
 * points and, for bold, offsets the shapes; TryReadText checks that every glyph a text or code
 * list needs can be loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
#nullable disable
internal sealed class FreeTypeGlyphSource : IStreamReader
{
  /// <summary>
  /// Owned by this instance and released by Reset.
  /// </summary>
  private SharpFont.Face _face;
  /// <summary>
  /// Fixed at 1.0 by the constructor; it feeds the char size and is the divisor for every metric
  /// and outline point returned.
  /// </summary>
  private double _capHeight;
  private bool _isEmbolden;
  public bool AllowFallback;
  /// <summary>
  /// Raw, unscaled advances per glyph code, filled lazily by ReadDoubleAt.
  /// </summary>
  private readonly Dictionary<uint, double> _horizontalAdvance = new Dictionary<uint, double>();
  /// <summary>
  /// Per-code copies of outline data, filled lazily by LoadGlyphData; entries are never evicted.
  /// </summary>
  private readonly Dictionary<uint, FreeTypeGlyphSource.GlyphData> _glyphCache = new Dictionary<uint, FreeTypeGlyphSource.GlyphData>();

  public FreeTypeGlyphSource(SharpFont.Library library, uint bpSize, byte[] chars, DecodeOptions st)
  {
    // Face index 0 selects the first face in the buffer.
    this._face = new SharpFont.Face(library, chars, 0);
    this._capHeight = 1.0;
    // Only scalable faces are accepted, and a bitmap-only face raises FontLoadException with its
    // family name. The char size is 1024 × _capHeight in 26.6 format on both axes at resolution
    // bpSize.
    if (this._face.IsScalable)
      this._face.SetCharSize((SharpFont.Fixed26Dot6) (1024.0 * this._capHeight), (SharpFont.Fixed26Dot6) (1024.0 * this._capHeight), bpSize, bpSize);
    else
      throw new FontLoadException(StringTable.kjf(1874170621) + this._face.FamilyName + StringTable.kjf(1874170609));
    if ((st & DecodeOptions.Italic) != 0)
    {
      // Italic is synthesized with a 16.16 fixed-point shear where 65536 means 1.0, so x gains one
      // third of y.
      double num = 1.0 / 3.0;
      SharpFont.FTMatrix matrix = new SharpFont.FTMatrix(65536, (int) (65536.0 * num), 0, 65536);
      this._face.SetTransform(matrix);
    }
    // Bold is not applied to the face; ReadNestedRows offsets the outlines instead.
    this._isEmbolden = (st & DecodeOptions.Bold) != 0;
  }

  /// <summary>
  /// Squared-distance threshold used by RemoveDuplicatePoints; 1E-06 corresponds to a distance of
  /// 0.001.
  /// </summary>
  protected static double FlatnessTolerance = 1E-06;

  public void Reset()
  {
    // Guards against disposing the face twice.
    if (this._face.IsDisposed)
      return;
    this._face.Dispose();
  }

  public bool IsItalic() => (this._face.StyleFlags & SharpFont.StyleFlags.Italic) != 0;

  /// <summary>
  /// Reports whether the face's style flags include Bold.
  /// </summary>
  public bool IsEndOfStream() => (this._face.StyleFlags & SharpFont.StyleFlags.Bold) != 0;

  public int GetFaceIndex() => this._face.FaceIndex;

  public void SelectCharmap(int charMapIndex)
  {
    // Out-of-range indices are ignored and leave the current charmap selected.
    if (this._face.CharmapsCount <= charMapIndex)
      return;
    this._face.SetCharmap(this._face.CharMaps[charMapIndex]);
  }

  public int GetCharmapCount() => this._face.CharmapsCount;

  /// <summary>
  /// Returns -1 when no charmap is selected.
  /// </summary>
  public int GetCharmapIndex() => this._face.CharMap?.GetCharmapIndex() ?? -1;

  public bool HasUnicodeCharmap()
  {
    uint code;
    // The result needs both a Microsoft Symbol charmap and a first mapped code with some bit of
    // the 0xF000 mask set; the non-short-circuit & evaluates both sides.
    bool highRange = (this._face.GetFirstChar(out code) & 61440U) != 0U /*0xF000*/;
    return this._face.CharMaps != null && this._face.CharMaps.Any<SharpFont.CharMap>(charmap => charmap.PlatformId == SharpFont.TrueType.PlatformId.Microsoft && charmap.Encoding == SharpFont.Encoding.MicrosoftSymbol) & highRange;
  }

  /// <summary>
  /// Line height in normalized units, so a height metric of 1200 returns 1200 / 1024 ≈ 1.17.
  /// </summary>
  public double ReadDouble() => this._face.Size.Metrics.Height.ToDouble() / (1024.0 * this._capHeight);

  public BoundingBox ReadRecordAt(uint code)
  {
    FreeTypeGlyphSource.GlyphData result;
    this.LoadGlyphData(code, out result);
    BoundingBox bounds = new BoundingBox();
    // The box spans from the origin to (advance, face ascender), so it ignores the glyph's ink
    // extent and any descent.
    bounds.Expand(new Vector2(0.0, 0.0) / (1024.0 * this._capHeight));
    bounds.Expand(new Vector2(result.HorizontalAdvance, result.Ascender) / (1024.0 * this._capHeight));
    return bounds;
  }

  public double ReadDoubleAt(uint code)
  {
    double double_0;
    // Advances are cached unscaled and divided on every return.
    if (!this._horizontalAdvance.TryGetValue(code, out double_0))
    {
      double_0 = this._face.GetAdvance(code, SharpFont.LoadFlags.Default).ToDouble();
      this._horizontalAdvance[code] = double_0;
    }
    return double_0 / (1024.0 * this._capHeight);
  }

  public CompareKind GetHeader() => CompareKind.TrueType;

  protected void LoadCharacter(char chr) => this._face.LoadChar((uint) chr, SharpFont.LoadFlags.Default, SharpFont.LoadTarget.Normal);

  protected bool LoadGlyphData(uint code, out FreeTypeGlyphSource.GlyphData result)
  {
    if (!this._glyphCache.TryGetValue(code, out result))
    {
      // FreeType reuses one glyph slot per face, so the contour, point and tag arrays are copied
      // before a later load overwrites them.
      this._face.LoadGlyph(code, SharpFont.LoadFlags.Default, SharpFont.LoadTarget.Normal);
      result = new FreeTypeGlyphSource.GlyphData()
      {
        Ascender = (double) this._face.Size.Metrics.Ascender,
        HorizontalAdvance = (double) this._face.Glyph.Metrics.HorizontalAdvance,
        ContourEnds = (short[]) this._face.Glyph.Outline.Contours?.Clone(),
        Points = this._face.Glyph.Outline.Points?.Select<SharpFont.FTVector, SharpFont.FTVector>(p => new SharpFont.FTVector()
        {
          X = p.X,
          Y = p.Y
        }).ToArray<SharpFont.FTVector>(),
        Tags = (byte[]) this._face.Glyph.Outline.Tags?.Clone()
      };
      this._glyphCache[code] = result;
    }
    // A glyph counts as usable when it has an outline or a positive advance, so a blank glyph such
    // as a space still passes.
    return result.ContourEnds != null || (this.ReadDoubleAt(code) > 0.0);
  }

  public void FillIndices(uint code, int[] indices)
  {
  }

  public uint NextOffset(uint glyphIndex) => this._face.GetCidFromGlyphIndex(glyphIndex);

  public char GetCharacter(uint glyphCode)
  {
    // Returns the first character of the glyph's name, read with a 65536-character buffer, or '\0'
    // when the face stores no glyph names.
    return !this._face.HasGlyphNames ? char.MinValue : this._face.GetGlyphName(glyphCode, 65536 /*0x010000*/)[0];
  }

  /// <summary>
  /// Returns the Glyph index in this font for the specified Unicode character code
  /// </summary>
  public uint LookupCharIndex(char ch) => this._face.GetCharIndex((uint) ch);

  public double ComputeRangeValue(uint codeBefore, uint code)
  {
    // Horizontal kerning between two glyph indices, scaled like the other metrics; it is zero when
    // the face has no kerning for the pair.
    return this._face.GetKerning(codeBefore, code, SharpFont.KerningMode.Default).X.ToDouble() / (1024.0 * this._capHeight);
  }

  public double ReadScaledAt(uint code)
  {
    // Loads the glyph for code into the slot, then reads its metrics from the slot.
    this._face.LoadGlyph(code, SharpFont.LoadFlags.Default, SharpFont.LoadTarget.Normal);
    // Height minus the top bearing is the part of the glyph box below the baseline: a box 900 high
    // with bearing 700 gives 200 / 1024. This bypasses the cache and reloads the slot on every
    // call.
    return (double) (this._face.Glyph.Metrics.Height - this._face.Glyph.Metrics.HorizontalBearingY) / (1024.0 * this._capHeight);
  }

  private FreeTypeGlyphSource.PointTag PointLable(byte point)
  {
    // In FreeType's tag convention the low two bits mark the point type. The value 0 is a
    // quadratic control point, 2 a cubic control point, and 1 or 3 an on-curve point.
    switch (point & 3)
    {
      case 0:
        return FreeTypeGlyphSource.PointTag.Crv;
      case 2:
        return FreeTypeGlyphSource.PointTag.CrvControl;
      default:
        return FreeTypeGlyphSource.PointTag.Ln;
    }
  }

  protected List<Vector2> BuildContourPoints(
    SharpFont.FTVector[] points,
    byte[] tags,
    int start,
    int end)
  {
    List<Vector2> busVector2List = new List<Vector2>();
    // A contour may begin on a quadratic control point. The walk then starts at the last point if
    // it lies on the curve, or else at the implied on-curve midpoint between the last and first
    // points.
    if (this.PointLable(tags[start]) == FreeTypeGlyphSource.PointTag.Crv)
    {
      if (this.PointLable(tags[end]) == FreeTypeGlyphSource.PointTag.Ln)
        busVector2List.Add(points[end].ToPointD());
      else
        busVector2List.Add((points[end].ToPointD() + points[start].ToPointD()) * 0.5);
    }
    for (int index = start; index <= end; ++index)
    {
      switch (this.PointLable(tags[index]))
      {
        case FreeTypeGlyphSource.PointTag.Ln:
          // When the contour began off-curve, the last on-curve point was already emitted as the
          // start, so it is skipped here.
          if (index >= end && this.PointLable(tags[start]) == FreeTypeGlyphSource.PointTag.Crv)
            continue;
          busVector2List.Add(points[index].ToPointD());
          continue;
        case FreeTypeGlyphSource.PointTag.Crv:
          // indexEnd wraps to start at the last point because contours are closed.
          int indexEnd = index == end ? start : index + 1;
          // Two quadratic control points in a row imply an on-curve point at their midpoint. Each
          // such pair emits a sampled curve ending there, then the midpoint itself.
          while (index < end && this.PointLable(tags[indexEnd]) == FreeTypeGlyphSource.PointTag.Crv)
          {
            Vector2 vector2_1 = (points[indexEnd].ToPointD() + points[index].ToPointD()) * 0.5;
            List<Vector2> vector2_2 = this.SampleQuadratic(busVector2List.Last<Vector2>(), vector2_1, points[index].ToPointD(), 5);
            busVector2List.AddRange(vector2_2);
            busVector2List.Add(vector2_1);
            ++index;
            indexEnd = index == end ? start : index + 1;
          }
          // Normally the curve is sampled up to the following point, which its own iteration emits
          // later. When the contour both begins and ends on a control point, the curve closes back
          // to the first emitted point instead.
          if (index < end || this.PointLable(tags[start]) == FreeTypeGlyphSource.PointTag.Ln)
          {
            busVector2List.AddRange(this.SampleQuadratic(busVector2List.Last<Vector2>(), points[indexEnd].ToPointD(), points[index].ToPointD(), 5));
            continue;
          }
          Vector2 endPt1 = busVector2List.First<Vector2>();
          List<Vector2> vector2 = this.SampleQuadratic(busVector2List.Last<Vector2>(), endPt1, points[end].ToPointD(), 5);
          busVector2List.AddRange(vector2);
          continue;
        case FreeTypeGlyphSource.PointTag.CrvControl:
          // A cubic uses this point and the next as controls and ends two points later, wrapping
          // to start when the second control is the contour's last point. The end point is emitted
          // by its own iteration.
          int end1 = index + 1 == end ? start : index + 2;
          List<Vector2> range = this.SampleCubic(busVector2List.Last<Vector2>(), points[end1].ToPointD(), points[index].ToPointD(), points[index + 1].ToPointD(), 10);
          busVector2List.AddRange(range);
          // Skips the second control point, which the sample already used.
          ++index;
          break;
      }
    }
    return busVector2List;
  }

  protected List<Vector2> SampleQuadratic(
    Vector2 pStart,
    Vector2 pEnd,
    Vector2 controlP,
    int num)
  {
    List<Vector2> bezierPtS = new List<Vector2>();
    // Samples t = i/num for i = 1..num−1, leaving out both endpoints, so num 5 gives t = 0.2, 0.4,
    // 0.6 and 0.8, four points.
    for (int index = 1; index < num; ++index)
    {
      double num1 = (double) index / (double) num;
      Vector2 busVector2 = pStart * (1.0 - num1) * (1.0 - num1) + controlP * 2.0 * (1.0 - num1) * num1 + pEnd * num1 * num1;
      bezierPtS.Add(busVector2);
    }
    return bezierPtS;
  }

  protected List<Vector2> SampleCubic(
    Vector2 pStart,
    Vector2 pEnd,
    Vector2 controlPt1,
    Vector2 controlPt2,
    int num)
  {
    List<Vector2> bezierPtS = new List<Vector2>();
    // Same sampling as SampleQuadratic with cubic Bernstein weights; num 10 yields nine interior
    // points.
    for (int index = 1; index < num; ++index)
    {
      double num1 = (double) index / (double) num;
      Vector2 busVector2 = pStart * (1.0 - num1) * (1.0 - num1) * (1.0 - num1) + controlPt1 * 3.0 * (1.0 - num1) * (1.0 - num1) * num1 + controlPt2 * 3.0 * (1.0 - num1) * num1 * num1 + pEnd * num1 * num1 * num1;
      bezierPtS.Add(busVector2);
    }
    return bezierPtS;
  }

  public List<List<Vector2>> ReadNestedRows(uint code)
  {
    FreeTypeGlyphSource.GlyphData result;
    this.LoadGlyphData(code, out result);
    List<List<Vector2>> regions = new List<List<Vector2>>();
    if (result.ContourEnds != null)
    {
      // An outline with zero or one point yields no contours.
      if (result.Points.Length <= 1)
        return regions;
      // Each contour starts one past the previous contour's end index, so with ContourEnds {3, 9}
      // the contours cover points 0–3 and 4–9.
      int num = 0;
      for (int index = 0; index < result.ContourEnds.Length; ++index)
      {
        List<Vector2> busVector2List1 = this.BuildContourPoints(result.Points, result.Tags, num, (int) result.ContourEnds[index]).Select<Vector2, Vector2>(new Func<Vector2, Vector2>(this.ScalePoint)).ToList<Vector2>();
        List<Vector2> busVector2List2 = this.RemoveDuplicatePoints(busVector2List1);
        regions.Add(busVector2List2);
        num = (int) result.ContourEnds[index] + 1;
      }
      if (this._isEmbolden)
        regions = new PolygonSet(regions).Offset(0.01, 8, Clipper2Lib.JoinType.Miter, Clipper2Lib.EndType.Polygon).ToNestedPoints();
    }
    return regions;
  }

  protected List<Vector2> RemoveDuplicatePoints(List<Vector2> pts)
  {
    List<Vector2> busVector2List = new List<Vector2>();
    if (pts.Count > 0)
    {
      busVector2List.Add(pts[0]);
      for (int index = 1; index < pts.Count; ++index)
      {
        // Compares with the previous input point rather than the last kept one. A gap of 0.0005
        // gives 2.5E-07 ≤ 1E-06, so that point is dropped.
        if (pts[index].DistanceSquaredTo(pts[index - 1]) > FreeTypeGlyphSource.FlatnessTolerance)
          busVector2List.Add(pts[index]);
      }
      // Trailing points that coincide with the first are removed so the closed contour does not
      // repeat its start.
      for (; busVector2List.Count > 1 && busVector2List.Last<Vector2>().DistanceSquaredTo(busVector2List[0]) <= FreeTypeGlyphSource.FlatnessTolerance; busVector2List.RemoveAt(busVector2List.Count - 1))
        ;
    }
    return busVector2List;
  }

  public bool TryReadText(Glyph p0, bool isControlCode, out string errorMessage)
  {
    errorMessage = string.Empty;
    // Codes are already glyph codes and are checked with isCodeCount true, so code 0 is still
    // passed on to loading.
    if (p0.UsesCodes)
    {
      for (int index = 0; index < p0.Codes.Count; ++index)
      {
        uint p0_1 = (uint) p0.Codes[index];
        if (!this.IsGlyphCodeAvailable(p0_1, p0.UsesCodes, out errorMessage, isControlCode))
          return false;
      }
    }
    else
    {
      foreach (string str in p0.Text.Split(new char[1]{ '\n' }))
      {
        // Blank lines are skipped. Every character of the other lines, spaces included, is checked
        // through its glyph index, where index 0 means the face has no glyph for it.
        if (!(str.Trim() == string.Empty))
        {
          for (int index = 0; index < str.Length; ++index)
          {
            char ch = str[index];
            uint availableGlyphCode = this.LookupCharIndex(ch);
            if (!this.IsGlyphCodeAvailable(availableGlyphCode, p0.UsesCodes, out errorMessage, isControlCode))
              return false;
          }
        }
      }
    }
    return true;
  }

  public bool TryReadText(string p0, out string p1)
  {
    p1 = string.Empty;
    // Same check as the text branch above, without the control-code flag, so load errors always
    // produce a message.
    foreach (string str in p0.Split(new char[1]{ '\n' }))
    {
      if (!(str.Trim() == string.Empty))
      {
        for (int index = 0; index < str.Length; ++index)
        {
          char ch = str[index];
          uint availableGlyphCode = this.LookupCharIndex(ch);
          if (!this.IsGlyphCodeAvailable(availableGlyphCode, false, out p1, false))
            return false;
        }
      }
    }
    return true;
  }

  private bool IsGlyphCodeAvailable(
    uint charCode,
    bool isCodeCount,
    out string errorMessage,
    bool isControlCode)
  {
    errorMessage = string.Empty;
    // For characters, glyph index 0 is the missing-glyph result and fails without a message.
    if (!isCodeCount && charCode == 0U)
      return false;
    try
    {
      FreeTypeGlyphSource.GlyphData result;
      return this.LoadGlyphData(charCode, out result);
    }
    catch (SharpFont.FreeTypeException ex)
    {
      // ExecutionTooLong fails silently. Other FreeType errors also fail, but outside control-code
      // checks they leave a message for the caller.
      if (ex.Error != SharpFont.Error.ExecutionTooLong)
      {
        if (!isControlCode)
          errorMessage = StringTable.kjf(1874170521) + ex.Message;
      }
    }
    return false;
  }

  private Vector2 ScalePoint(Vector2 p)
  {
    // With _capHeight fixed at 1.0, outline points keep the coordinates produced by ToPointD.
    return new Vector2(p.X / this._capHeight, p.Y / this._capHeight);
  }

  /// <summary>
  /// 轮廓点类型
  /// </summary>
  private enum PointTag
  {
    Ln,
    Crv,
    /// <summary>
    /// 控制点
    /// </summary>
    CrvControl,
  }

  /// <summary>
  /// Unscaled per-glyph snapshot. ContourEnds holds the last point index of each contour, and
  /// Points and Tags are parallel arrays.
  /// </summary>
  protected sealed class GlyphData
  {
    public double Ascender;
    public double HorizontalAdvance;
    public short[] ContourEnds;
    public SharpFont.FTVector[] Points;
    public byte[] Tags;
  }
}
