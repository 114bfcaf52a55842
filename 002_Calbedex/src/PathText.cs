/*
 * Represents a positioned, rotated text label that can be moved, scaled and rotated together with
 * any cached glyph contours, and read from or written to a delimited record or an XML element.
 * BuildGeometry lays glyphs out from a font table through a rotation-and-scaling matrix, shifts
 * for center or right alignment, and gathers the transformed glyph boxes into one bounding box.
 * SplitByBounds uses that box to classify the label against a boundary. When the label straddles
 * the boundary, it walks the glyphs one by one: glyphs that need no clipping are grouped into new
 * labels, and each crossing glyph is clipped into an outline mapped back to glyph space.
 * ContourGroup and PathOutline hold those per-label contours and clipped outlines.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

public sealed partial class PathText : Element2
{
    public string Tooltip;

    public Point2D2 Origin;

    public float Angle;

    public float Size;

    /// <summary>
    /// Horizontal glyph scale; 1 means unscaled and is then left out of the XML.
    /// </summary>
    public float Scale2;

    /// <summary>
    /// Scales each glyph's vertical advance and shears y by x in glyph space; 0 is left out of the
    /// XML.
    /// </summary>
    public float Spacing;

    /// <summary>
    /// Shears x by y in glyph space; 0 is left out of the XML.
    /// </summary>
    public float Skew;

    /// <summary>
    /// When nonzero, Draw uses this width instead of estimating it from the text length.
    /// </summary>
    public float FixedWidth;

    public string Text;

    /// <summary>
    /// Glyph ids laid out instead of the Text characters when UsesCodes is set; written to XML only
    /// then.
    /// </summary>
    public List<int> Codes;

    public bool Reversed;

    public bool Mirrored;

    public bool Wrapped;

    public bool UsesCodes;

    public bool Hinted;

    /// <summary>
    /// Cached contours kept in step by Translate, Scale and Transform; SplitByBounds clears it on
    /// labels that need no clipping.
    /// </summary>
    [Mode(2)]
    public ContourGroup ContourSet;

    /// <summary>
    /// Set only by SplitByBounds, on parts made from glyphs that cross the boundary.
    /// </summary>
    [Mode(2)]
    public PathOutline Outline;

    public ElementStyle Alignment = ElementStyle.Left;

    /// <summary>
    /// FixedWidth and Wrapped keep their defaults here; FromXml and SplitByBounds set Wrapped
    /// afterwards.
    /// </summary>
    public PathText(Point2D2 origin, float angle, float size, ElementStyle alignment, int layer, string text, int material, String tooltip = null, bool reversed = false, bool mirrored = false, bool usesCodes = false, bool hinted = false, float scale = 1f, float spacing = 0f, float skew = 0f, List<int> codes = null)
    {
        Origin = origin;
        Angle = angle;
        Text = text;
        Size = size;
        Alignment = alignment;
        Layer = layer;
        Material = material;
        Tooltip = tooltip;
        Reversed = reversed;
        Mirrored = mirrored;
        UsesCodes = usesCodes;
        Codes = codes;
        Hinted = hinted;
        Scale2 = scale;
        Spacing = spacing;
        Skew = skew;
    }

    /// <summary>
    /// Used by UnescapeTag, which parses a named group of each match as a hexadecimal character
    /// code.
    /// </summary>
    static Regex EscapeRegex = new Regex(StringResolver.ResolveString(-1736912320), RegexOptions.Compiled);

    public override string ToString()
    {
        string separator = StringResolver.ResolveString(-1736853839);
        // Numbers are concatenated with the current culture's formatting, unlike the invariant
        // formatting used for XML.
        string result = StringResolver.ResolveString(-1736912478) + Origin.X + separator + Origin.Y + separator + Angle + separator + Size + separator + (int)Alignment + separator + Text;

        return result;
    }

    /// <summary>
    /// Cached contour points move by the same offset as the origin, so they stay aligned without
    /// being rebuilt.
    /// </summary>
    public override void Translate(Point2D2 offset)
    {
        Origin += offset;
        if (ContourSet == null)
            return;
        foreach (List<Point2D2> contour in ContourSet.Contours)
            for (int i = 0; i < contour.Count; i++)
                contour[i] += offset;
    }

    /// <summary>
    /// Scaling is about the coordinate origin, so a label away from it also moves; contour points
    /// are scaled to match the new size.
    /// </summary>
    public override void Scale(double factor)
    {
        Origin *= factor;
        Size *= (float)factor;
        if (ContourSet == null)
            return;
        foreach (List<Point2D2> contour in ContourSet.Contours)
            for (int i = 0; i < contour.Count; i++)
                contour[i] *= factor;
    }

    /// <summary>
    /// Rotates the origin about center and adds the same angle to the label, then rotates each
    /// cached contour point in place.
    /// </summary>
    public override void Transform(double angle, Point2D2 center)
    {
        Origin = Origin.RotateAbout(angle, center);
        Angle += (float)angle;

        if (ContourSet == null)
            return;
        foreach (List<Point2D2> contour in ContourSet.Contours)
            for (int i = 0; i < contour.Count; i++)
                contour[i] = contour[i].RotateAbout(angle, center);
    }

    public override void Emit(ref List<Point2D2> points, ref List<int> indices, BoundingBox3 bounds) { }

    /// <summary>
    /// Adds an estimated box rather than measuring glyphs. Example: size 10 and 5 characters give
    /// width 30, so corner starts at (-30, -1). Left alignment sets its x to 0, center to -15, and
    /// right keeps -30. Extent is (30, 10), and Rotate(Angle) is applied to both before they are
    /// added.
    /// </summary>
    public override void Draw(BoundingBox3 bounds)
    {
        double width = FixedWidth != 0 ? FixedWidth : Size * Text.Length * 0.6;
        Point2D2 corner = new Point2D2(-width, -Size * 0.1);
        if (Alignment == ElementStyle.Left)
            corner.X = 0;
        else if (Alignment == ElementStyle.Center)
            corner.X *= 0.5;
        corner.Rotate(Angle);
        Point2D2 extent = new Point2D2(width, Size);
        extent.Rotate(Angle);

        bounds.Add(Origin + corner);
        bounds.Add(Origin + corner + extent);
    }

    public override bool IsClosed()
    {
        return false;
    }

    /// <summary>
    /// Fields 1–2 give the origin, 3 the angle, 4 the size, 5 an alignment flag (nonzero means
    /// center, so right never comes from here), 6 the layer, 7 the material, 9 reversed and 10
    /// mirrored. Extended records also carry hinted, scale, spacing and skew in fields 11–14, and a
    /// code count in field 16. Their text only has escapes decoded, while plain records go through
    /// CleanText.
    /// </summary>
    public static PathText ParseRecord(String[] fields, String record, String tooltip, bool extended)
    {
        // Text is cut from the raw record rather than the fields, so it may contain separators;
        // without the marker, IndexOf gives -1 and the text is the whole record.
        int textStart = record.IndexOf(StringResolver.ResolveString(-1736869976)) + 1;
        ElementStyle alignment = int.Parse(fields[5]) != 0 ? ElementStyle.Center : ElementStyle.Left;
        bool usesCodes = false, hinted = false;
        List<int> codes = new List<int>();
        float scale = 1f, spacing = 0f, skew = 0f;
        string text;
        if (extended)
        {
            hinted = Convert.ToBoolean(int.Parse(fields[11]));
            scale = float.Parse(fields[12], NumberFormat.Invariant);
            spacing = float.Parse(fields[13], NumberFormat.Invariant);
            skew = float.Parse(fields[14], NumberFormat.Invariant);
            // A count of 3 reads fields 17, 18 and 19, so the field array must reach that far.
            int codeCount = int.Parse(fields[16]);
            // Extended records always use codes, even with a count of 0.
            usesCodes = true;
            int first = 17;
            text = UnescapeTag(record.Substring(textStart), StringResolver.ResolveString(-1736912458));
            for (int i = first; i < codeCount + first; i++)
                codes.Add(int.Parse(fields[i]));
        }
        else
            text = CleanText(record.Substring(textStart), StringResolver.ResolveString(-1736912501));
        return new PathText(new Point2D2(double.Parse(fields[1], NumberFormat.Invariant), double.Parse(fields[2], NumberFormat.Invariant)), float.Parse(fields[3], NumberFormat.Invariant),
            float.Parse(fields[4], NumberFormat.Invariant), alignment, int.Parse(fields[6]), text, int.Parse(fields[7]), tooltip, Convert.ToBoolean(int.Parse(fields[9])), Convert.ToBoolean(int.Parse(fields[10])), usesCodes, hinted, scale, spacing, skew, codes);
    }

    /// <summary>
    /// Writes both a numeric alignment and a centered flag, so FromXml can read either one.
    /// Spacing, skew, scale, codes and material are written only when they differ from their
    /// defaults or are requested, because XElement ignores null content.
    /// </summary>
    public override XElement ToXml(bool withMaterial, int precision = 5)
    {
        int alignment = (int)Alignment;
        bool centered = Alignment == ElementStyle.Center;
        string format = GetNumberFormat(precision);
        // A null tooltip is written as an empty attribute, which FromXml reads back as an empty
        // string rather than null.
        string tooltip = Tooltip != null ? DrawingLoader.ReplaceByPattern(Tooltip, StringResolver.ResolveString(-1736862769)) : string.Empty;
        XElement element = new XElement(StringResolver.ResolveString(-1736900786),
            new XAttribute(StringResolver.ResolveString(-1736872664), Origin.Format(format)),
            new XAttribute(StringResolver.ResolveString(-1736912484), Angle.ToString(NumberFormat.Invariant)),
            new XAttribute(StringResolver.ResolveString(-1736912490), Size.ToString(NumberFormat.Invariant)),
            new XAttribute(StringResolver.ResolveString(-1736912406), alignment.ToString()),
            new XAttribute(StringResolver.ResolveString(-1736912390), centered.ToString()),
            new XAttribute(StringResolver.ResolveString(-1736912434), tooltip),
            new XAttribute(StringResolver.ResolveString(-1736912419), Reversed.ToString()),
            new XAttribute(StringResolver.ResolveString(-1736912432), Mirrored.ToString()),
            new XAttribute(StringResolver.ResolveString(-1736912603), Wrapped.ToString()),
            new XAttribute(StringResolver.ResolveString(-1736911866), Layer.ToString()),
            Spacing != 0 ? new XAttribute(StringResolver.ResolveString(-1736912587), Spacing.ToString(NumberFormat.Invariant)) : null,
            Skew != 0 ? new XAttribute(StringResolver.ResolveString(-1736912631), Skew.ToString(NumberFormat.Invariant)) : null,
            Scale2 != 1 ? new XAttribute(StringResolver.ResolveString(-1736912611), Scale2.ToString(NumberFormat.Invariant)) : null,
            UsesCodes ? new XAttribute(StringResolver.ResolveString(-1736912621), string.Join(StringResolver.ResolveString(-1736868622), Codes)) : null,
            withMaterial ? new XAttribute(StringResolver.ResolveString(-1736906229), Material.ToString()) : null,
            new XAttribute(StringResolver.ResolveString(-1736923727), DrawingLoader.ReplaceByPattern(Text, StringResolver.ResolveString(-1736853839))));

        // Cached contours become child elements carrying the group index, with each contour's
        // points formatted at the given precision.
        if (ContourSet != null)
        {
            var shape = new XElement(StringResolver.ResolveString(-1736912544), new XAttribute(StringResolver.ResolveString(-1736912521), ContourSet.Index));
            for (int i = 0; i < ContourSet.Contours.Count; i++)
                shape.Add(new XElement(StringResolver.ResolveString(-1736912575), new XAttribute(StringResolver.ResolveString(-1736850982), FormatPoints(ContourSet.Contours[i], precision))));
            element.Add(shape);
        }
        return element;
    }

    /// <summary>
    /// Material comes from the caller, not the element. Origin, angle, size and text are required,
    /// so a missing one throws. Optional attributes are parsed with TryParse straight into the
    /// fields, which leaves false or 0 there when a value fails to parse.
    /// </summary>
    internal static PathText FromXml(XElement element, int material)
    {
        ElementStyle alignment = ElementStyle.Left;
        // The numeric alignment takes priority over the centered flag; with neither present,
        // alignment stays left.
        if (element.Attribute(StringResolver.ResolveString(-1736912406)) != null)
            alignment = (ElementStyle)Int32.Parse(element.Attribute(StringResolver.ResolveString(-1736912406)).Value);
        else if (element.Attribute(StringResolver.ResolveString(-1736912390)) != null)
            alignment = Boolean.Parse(element.Attribute(StringResolver.ResolveString(-1736912390)).Value) ? ElementStyle.Center : ElementStyle.Left;

        // Layer stays 0 when the attribute is absent or does not parse.
        int layer = 0;
        if (element.Attribute(StringResolver.ResolveString(-1736911866)) != null)
            Int32.TryParse(element.Attribute(StringResolver.ResolveString(-1736911866)).Value, out layer);

        PathText label = new PathText(Point2D2.Parse(element.Attribute(StringResolver.ResolveString(-1736872664)).Value),
                    Single.Parse(element.Attribute(StringResolver.ResolveString(-1736912484)).Value, NumberFormat.Invariant),
                    Single.Parse(element.Attribute(StringResolver.ResolveString(-1736912490)).Value, NumberFormat.Invariant),
                    alignment, layer,
                    element.Attribute(StringResolver.ResolveString(-1736923727)).Value,
                    material,
                    element.Attribute(StringResolver.ResolveString(-1736912434)) != null ? element.Attribute(StringResolver.ResolveString(-1736912434)).Value : String.Empty);

        XAttribute attribute = element.Attribute(StringResolver.ResolveString(-1736912419));
        if (attribute != null)
            Boolean.TryParse(attribute.Value, out label.Reversed);

        attribute = element.Attribute(StringResolver.ResolveString(-1736912432));
        if (attribute != null)
            Boolean.TryParse(attribute.Value, out label.Mirrored);

        attribute = element.Attribute(StringResolver.ResolveString(-1736912603));
        if (attribute != null)
            Boolean.TryParse(attribute.Value, out label.Wrapped);

        // Any codes attribute turns UsesCodes on; entries are split on commas and parsed strictly,
        // so an empty or non-numeric entry throws.
        attribute = element.Attribute(StringResolver.ResolveString(-1736912621));
        if (attribute != null)
        {
            label.UsesCodes = true;
            label.Codes = new List<int>();
            String[] values = attribute.Value.Split(new char[] { ',' });
            for (int j = 0; j < values.Length; j++)
                label.Codes.Add(Int32.Parse(values[j]));
        }

        attribute = element.Attribute(StringResolver.ResolveString(-1736912587));
        if (attribute != null)
            float.TryParse(attribute.Value, NumberStyles.Any, NumberFormat.Invariant, out label.Spacing);
        attribute = element.Attribute(StringResolver.ResolveString(-1736912631));
        if (attribute != null)
            float.TryParse(attribute.Value, NumberStyles.Any, NumberFormat.Invariant, out label.Skew);
        attribute = element.Attribute(StringResolver.ResolveString(-1736912611));
        if (attribute != null)
            float.TryParse(attribute.Value, NumberStyles.Any, NumberFormat.Invariant, out label.Scale2);

        // Each polygon's points are split on commas with empty entries dropped; ContourGroup then
        // copies the lists.
        XElement shape = element.Element(StringResolver.ResolveString(-1736912544));
        if (shape != null)
        {
            int index = Int32.Parse(shape.Attribute(StringResolver.ResolveString(-1736912521)).Value);
            List<List<Point2D2>> contours = new List<List<Point2D2>>();
            foreach (XElement polygon in shape.Elements(StringResolver.ResolveString(-1736912575)))
            {
                string[] points = polygon.Attribute(StringResolver.ResolveString(-1736850982)).Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                contours.Add(points.Select(point => Point2D2.Parse(point)).ToList());
            }
            label.ContourSet = new ContourGroup(contours, index);
        }
        return label;
    }

    /// <summary>
    /// Removes only the first occurrence of the prefix plus tag, up to and including the first
    /// character of the next closing marker. Text with no closing marker after it is returned
    /// unchanged.
    /// </summary>
    static string RemoveTag(String text, String tag)
    {
        int start = text.IndexOf(StringResolver.ResolveString(-1736853764) + tag);
        if (start >= 0)
        {
            if (text.IndexOf(StringResolver.ResolveString(-1736898759), start) >= 0)
            {
                return text.Substring(0, start) + text.Substring(text.IndexOf(StringResolver.ResolveString(-1736898759), start) + 1);
            }
        }
        return text;
    }

    /// <summary>
    /// Acts only when the prefix plus tag is present. It then replaces every bare occurrence of the
    /// tag, and turns each regex match into the single character whose code is the hexadecimal
    /// group.
    /// </summary>
    static String UnescapeTag(String text, String tag)
    {
        if (text.Contains(StringResolver.ResolveString(-1736853764) + tag))
        {
            text = text.Replace(tag, StringResolver.ResolveString(-1736847466));
            return EscapeRegex.Replace(text, match => ((char)Int32.Parse(match.Groups[StringResolver.ResolveString(-1736854502)].Value, NumberStyles.HexNumber)).ToString());
        }
        return text;
    }

    /// <summary>
    /// Applies fixed replacements and deletions, strips the first instance of each of eight tags
    /// with RemoveTag, and decodes escapes last. Characters produced by decoding are therefore
    /// never seen by the earlier steps.
    /// </summary>
    public static String CleanText(String str, String tag)
    {
        str = str.Replace(StringResolver.ResolveString(-1736912560), StringResolver.ResolveString(-1736912726));
        str = str.Replace(StringResolver.ResolveString(-1736912734), StringResolver.ResolveString(-1736912714));
        str = str.Replace(StringResolver.ResolveString(-1736912754), string.Empty).Replace(StringResolver.ResolveString(-1736912762), string.Empty);
        str = str.Replace(StringResolver.ResolveString(-1736912738), string.Empty);
        str = str.Replace(StringResolver.ResolveString(-1736912746), string.Empty);
        str = str.Replace(StringResolver.ResolveString(-1736912658), string.Empty);
        str = str.Replace(StringResolver.ResolveString(-1736912671), StringResolver.ResolveString(-1736912649));

        str = RemoveTag(str, StringResolver.ResolveString(-1736848257));
        str = RemoveTag(str, StringResolver.ResolveString(-1736912696));
        str = RemoveTag(str, StringResolver.ResolveString(-1736912704));
        str = RemoveTag(str, StringResolver.ResolveString(-1736912680));
        str = RemoveTag(str, StringResolver.ResolveString(-1736912688));
        str = RemoveTag(str, StringResolver.ResolveString(-1736872664));
        str = RemoveTag(str, StringResolver.ResolveString(-1736912856));
        str = RemoveTag(str, StringResolver.ResolveString(-1736856527));

        str = UnescapeTag(str, tag);
        return str;
    }

    /// <summary>
    /// Returns null for empty text or a missing font. The matrix scales by 1.15 times Size (size 10
    /// gives 11.5) and rotates only when rotate is true. Glyph boxes, not outlines, are merged into
    /// the result, offset by Origin.
    /// </summary>
    public BoundingBox3 BuildGeometry(IFontTable font, bool rotate, bool useGlyphBounds, bool hinting)
    {
        if (string.IsNullOrEmpty(Text) || font == null)
            return null;
        BoundingBox3 result = new BoundingBox3();
        float scale = Size * 1.15f;
        FontMetrics matrix = rotate ? FontMetrics.Rotation(Angle) * FontMetrics.Scaling(scale, scale, scale) : FontMetrics.Scaling(scale, scale, scale);
        FontFace face = (FontFace)font;
        // With hinting, a lookup may switch the face's active character map; see LookupGlyphIndex.
        Func<char, uint> getGlyphId = ch => LookupGlyphIndex(face, ch, hinting);

        List<uint> glyphs = !UsesCodes ? Text.Select(getGlyphId).ToList() : Codes.Select(code => (uint)code).ToList();

        if (Alignment != ElementStyle.Left)
        {
            Point2D2 extent = new Point2D2(0, 0);
            foreach (uint glyph in glyphs)
            {
                // Each advance is split into an x part scaled by Scale2 and a y part scaled by
                // Spacing, then passed through the matrix so the alignment shift follows the
                // rotation.
                extent += matrix.Transform(new Vector3(Scale2 * font.GetAdvance(glyph), Spacing * font.GetAdvance(glyph), 0)).XY;
            }
            if (Alignment == ElementStyle.Center)
            {
                matrix *= FontMetrics.Translation(-extent.X * 0.5, -extent.Y * 0.5, 0);
            }
            else if (Alignment == ElementStyle.Right)
            {
                matrix *= FontMetrics.Translation(-extent.X, -extent.Y, 0);
            }
        }
        double advanceX = 0, advanceY = 0;
        foreach (uint glyph in glyphs)
        {
            // The first glyph gets a zero translation, and each later one moves by the previous
            // glyph's advance; the translations compound because the result is stored back into
            // matrix.
            matrix = FontMetrics.Translation(advanceX, advanceY, 0) * matrix;
            advanceX = Scale2 * font.GetAdvance(glyph);
            advanceY = Spacing * font.GetAdvance(glyph);
            List<List<Point2D2>> contours = font.GetContours(glyph);
            bool changed = false;
            for (int i = 0; i < contours.Count; i++)
            {
                for (int k = 0; k < contours[i].Count; k++)
                {
                    // Writes back into the lists from GetContours. Example: (10, 20) with Scale2
                    // 2, Skew 0.5 and Spacing 0.1 becomes (20 + 10, 20 + 2) = (30, 22).
                    contours[i][k] = new Point2D2(contours[i][k].X * Scale2 + contours[i][k].Y * Skew, contours[i][k].Y + contours[i][k].X * Scale2 * Spacing);
                    changed = true;
                }
            }
            // changed stays false only for a glyph with no contour points; such a glyph still adds
            // the font box's minimum corner, so blank glyphs extend the result.
            BoundingBox3 glyphBounds = useGlyphBounds ? font.GetGlyph(glyph) : new BoundingBox3();
            if (!changed && !useGlyphBounds)
                glyphBounds.Add(font.GetGlyph(glyph).Min);
            foreach (List<Point2D2> contour in contours)
                foreach (Point2D2 point in contour)
                    glyphBounds.Add(point);
            AddTransformedBounds(matrix, glyphBounds, result);
        }
        return result;
    }

    /// <summary>
    /// A Classify result of 1 for the whole box returns this label without contours, and -1 returns
    /// an empty list; any other result splits the label glyph by glyph. Both the early returns and
    /// the alignment fold below change this label itself.
    /// </summary>
    public List<PathText> SplitByBounds(IFontTable font, List<List<Point2D2>> boundary, int mode, int clipMode)
    {
        FontFace face = (FontFace)font;
        if (string.IsNullOrEmpty(Text) || face == null)
        {
            ContourSet = null;
            return new List<PathText>() { this };
        }
        BoundingBox3 bounds;
        // The bounds are built with rotation once and cached through SetBounds; later calls reuse
        // the cached Bounds.
        if (Bounds == null)
        {
            bounds = BuildGeometry(font, true, false, false);
            SetBounds(bounds);
        }
        List<Point2D2> corners = Bounds.GetCorners();
        // Repeating the first corner closes the box into a ring for Classify.
        corners.Add(corners[0]);
        int position = GeometryHelper.Classify(corners, boundary, mode);
        if (position == 1)
        {
            ContourSet = null;
            return new List<PathText>() { this };
        }
        if (position == -1)
        {
            return new List<PathText>();
        }
        List<PathText> parts = new List<PathText>();
        float scale = Size * 1.15f;
        Point2D2 offset = new Point2D2(0, 0);
        FontMetrics matrix = FontMetrics.Rotation(Angle) * FontMetrics.Scaling(scale, scale, scale);
        FontMetrics baseMatrix = FontMetrics.Rotation(Angle) * FontMetrics.Scaling(scale, scale, scale);
        Func<char, uint> getGlyphId = ch => face.GetGlyphIndex(ch);
        bool split = false;
        List<uint> glyphs = UsesCodes ? Codes.Select(code => (uint)code).ToList() : Text.Select(getGlyphId).ToList();
        // Unlike BuildGeometry, the alignment shift is folded into Origin and this label becomes
        // left-aligned, so every part created below is placed from a left-aligned origin.
        if (Alignment != ElementStyle.Left)
        {
            Point2D2 extent = new Point2D2(0, 0);
            foreach (uint glyph in glyphs)
            {
                extent += baseMatrix.Transform(new Vector3(Scale2 * font.GetAdvance(glyph), Spacing * font.GetAdvance(glyph), 0)).XY;
            }
            if (Alignment == ElementStyle.Center)
            {
                Origin -= (extent / 2);
                Alignment = ElementStyle.Left;
            }
            else if (Alignment == ElementStyle.Right)
            {
                Origin -= extent;
                Alignment = ElementStyle.Left;
            }
        }
        double advanceX = 0, advanceY = 0;
        for (int i = 0; i < glyphs.Count; i++)
        {

            matrix = FontMetrics.Translation(advanceX, advanceY, 0) * matrix;
            advanceX = Scale2 * font.GetAdvance(glyphs[i]);
            advanceY = Spacing * font.GetAdvance(glyphs[i]);
            List<List<Point2D2>> contours = font.GetContours(glyphs[i]);
            for (int c = 0; c < contours.Count; c++)
            {
                for (int p = 0; p < contours[c].Count; p++)
                {
                    contours[c][p] = new Point2D2(contours[c][p].X * Scale2 + contours[c][p].Y * Skew, contours[c][p].Y + contours[c][p].X * Scale2 * Spacing);
                    // Applies the same glyph-space shear as BuildGeometry, then maps the point
                    // through the accumulated matrix and offsets it by Origin into boundary
                    // coordinates.
                    contours[c][p] = Origin + matrix.Transform(new Vector3(contours[c][p].X, contours[c][p].Y, 0)).XY;
                }
            }
            // A glyph counts as crossing if any contour classifies as 0 or its contours fall on
            // both sides; the loop stops at the first such contour.
            bool crosses = false, outside = false, inside = false;
            foreach (List<Point2D2> contour in contours)
            {
                int contourPosition = GeometryHelper.Classify(contour, boundary, mode);
                if (contourPosition == -1)
                    outside = true;
                else if (contourPosition == 1)
                    inside = true;

                if (contourPosition == 0 || (inside && outside))
                {
                    crosses = true;
                    break;
                }
            }
            // Glyphs that lie entirely on the -1 side are dropped but still advance offset, and
            // set split so the next kept glyph starts a new part.
            if (crosses == false && outside && inside == false)
            {
                offset += baseMatrix.Transform(new Vector3(advanceX, advanceY, 0)).XY;
                split = true;
            }
            else if (crosses == false)
            {
                // Consecutive kept glyphs join the last part. A new part starts at Origin plus the
                // current offset after a skip or a clip, or for the first part.
                if (split || parts.Count <= 0)
                    parts.Add(new PathText(Origin + offset, Angle, Size, Alignment, Layer, string.Empty, Material, Tooltip, Reversed, Mirrored, UsesCodes, Hinted, Scale2, Spacing, Skew, new List<int>())
                    {
                        Wrapped = Wrapped
                    });
                split = false;
                // Text is taken by glyph position, and codes are copied only when the source list
                // has entries.
                parts[parts.Count - 1].Text += Text[i].ToString();
                if (Codes != null)
                    if (Codes.Count > 0) parts[parts.Count - 1].Codes.Add((int)glyphs[i]);
                parts[parts.Count - 1].ContourSet = null;
                offset += baseMatrix.Transform(new Vector3(advanceX, advanceY, 0)).XY;
            }
            else
            {
                // Each crossing glyph becomes its own part holding the clipped outline; split
                // forces the next kept glyph into a fresh part.
                split = true;
                PathText part = new PathText(Origin + offset, Angle, Size, Alignment, Layer, string.Empty, Material, Tooltip, Reversed, Mirrored, UsesCodes, Hinted, Scale2, Spacing, Skew, new List<int>())
                {
                    Wrapped = Wrapped
                };
                parts.Add(part);
                parts[parts.Count - 1].Text += Text[i].ToString();
                if (Codes != null)
                    if (Codes.Count > 0) parts[parts.Count - 1].Codes.Add((int)glyphs[i]);
                PathIndex glyphIndex = new PathIndex(contours);
                PathIndex boundaryIndex = new PathIndex(boundary);
                List<List<Point2D2>> clipped = boundaryIndex.Clip(glyphIndex, mode, false, clipMode).ToPolygons();
                FontMetrics inverse = FontMetrics.Invert(matrix);
                for (int c = 0; c < clipped.Count; c++)
                {
                    for (int p = 0; p < clipped[c].Count; p++)
                    {
                        // Removes Origin and the matrix, then solves the shear, which maps (x, y)
                        // to (s x + k y, y + s t x): x = (x' - y' k) / (s - s t k), y = y' - x s
                        // t. Example: (30, 22) with s 2, k 0.5, t 0.1 gives x = 19 / 1.9 = 10 and
                        // y = 20.
                        clipped[c][p] = inverse.Transform(new Vector3(clipped[c][p].X - Origin.X, clipped[c][p].Y - Origin.Y, 0)).XY;
                        double divisor = Scale2 - Scale2 * Spacing * Skew;
                        double x = (clipped[c][p].X - clipped[c][p].Y * Skew) / divisor;
                        double y = clipped[c][p].Y - x * Scale2 * Spacing;
                        clipped[c][p] = new Point2D2(x, y);
                    }
                }
                // An empty clip result gets a fixed string instead of formatted point data.
                string data = clipped.Count > 0 ? FormatPathData(clipped) : StringResolver.ResolveString(-1736912864);
                part.Outline = new PathOutline(clipped, data);
                // The part shares this label's ContourSet reference; no copy is made.
                part.ContourSet = ContourSet;
                offset += baseMatrix.Transform(new Vector3(advanceX, advanceY, 0)).XY;
            }
        }
        return parts;
    }

    /// <summary>
    /// Each point is written as x and y in a fixed format and invariant culture, with a separator
    /// between them and a terminator after each point. Every contour ends with another marker, and
    /// the whole string is encoded by TextCodec.
    /// </summary>
    public static String FormatPathData(List<List<Point2D2>> contours)
    {
        StringBuilder builder = new StringBuilder();
        foreach (List<Point2D2> contour in contours)
        {
            foreach (Point2D2 point in contour)
            {
                builder.Append(point.X.ToString(StringResolver.ResolveString(-1736912842), CultureInfo.InvariantCulture));
                builder.Append(StringResolver.ResolveString(-1736868622));
                builder.Append(point.Y.ToString(StringResolver.ResolveString(-1736912842), CultureInfo.InvariantCulture));
                builder.Append(StringResolver.ResolveString(-1736898759));
            }
            builder.Append(StringResolver.ResolveString(-1736905741));
        }
        return TextCodec.Encode(builder.ToString());
    }

    /// <summary>
    /// Without hinting, returns the face's direct lookup. With hinting, a missing glyph (index 0)
    /// makes it try each character map in turn, ignoring selection failures and stopping at the
    /// first hit. The last map selected stays active. If nothing matches, CharMapsExhausted is set,
    /// so later misses on this face skip the search.
    /// </summary>
    uint LookupGlyphIndex(FontFace face, char ch, bool hinting)
    {
        uint index = face.GetGlyphIndex(ch);
        if (hinting == false)
            return index;

        if (index == 0 && !face.CharMapsExhausted)
        {
            for (int i = 0; i < face.GetCharMapCount(); i++)
            {
                try { face.SelectCharMap(i); }
                catch (Exception) { }
                index = face.GetGlyphIndex(ch);
                if (index != 0) break;
            }
            if (index == 0)
                face.CharMapsExhausted = true;
        }
        return index;
    }

    /// <summary>
    /// Glyph boxes are in glyph space, so all four corners are transformed and offset by Origin;
    /// adding every corner keeps the target enclosing the glyph under rotation.
    /// </summary>
    void AddTransformedBounds(FontMetrics matrix, BoundingBox3 glyphBounds, BoundingBox3 target)
    {
        Vector3 corner = matrix.Transform(new Vector3(glyphBounds.Min.X, glyphBounds.Min.Y, 0));
        target.Add(corner.X + Origin.X, corner.Y + Origin.Y);
        corner = matrix.Transform(new Vector3(glyphBounds.Max.X, glyphBounds.Max.Y, 0));
        target.Add(corner.X + Origin.X, corner.Y + Origin.Y);
        corner = matrix.Transform(new Vector3(glyphBounds.Min.X, glyphBounds.Max.Y, 0));
        target.Add(corner.X + Origin.X, corner.Y + Origin.Y);
        corner = matrix.Transform(new Vector3(glyphBounds.Max.X, glyphBounds.Min.Y, 0));
        target.Add(corner.X + Origin.X, corner.Y + Origin.Y);
    }

    /// <summary>
    /// The constructor copies each contour list, so in-place edits by Translate, Scale and
    /// Transform change only the copies and not the caller's lists. Index travels with the contours
    /// to and from XML.
    /// </summary>
    public sealed class ContourGroup
    {
        public List<List<Point2D2>> Contours;

        public int Index;

        public ContourGroup(List<List<Point2D2>> contours, int index)
        {
            Contours = new List<List<Point2D2>>();
            foreach (List<Point2D2> contour in contours)
                Contours.Add(new List<Point2D2>(contour));
            Index = index;
        }
    }

    /// <summary>
    /// Holds the clipped polygons by reference, together with their encoded text form from
    /// FormatPathData.
    /// </summary>
    public sealed class PathOutline
    {
        public List<List<Point2D2>> Segments;

        public string Data;

        public PathOutline(List<List<Point2D2>> segments, string data)
        {
            Segments = segments;
            Data = data;
        }
    }
}
