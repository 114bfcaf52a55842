/*
 * Represents a text label placed by position, angle, size and alignment. It can be moved, scaled
 * and rotated, parsed from delimited records or XML, and written back to XML. BuildGeometry lays
 * out glyphs from a font face to measure the label's bounds. SplitByOutline uses those bounds,
 * through the shared style, to test the label against a set of polygons. It then breaks the label
 * into runs of whole glyphs plus single cut glyphs that carry clipped outlines. Any Layout paths
 * stay with the label through every transform method, which edit them in place.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

public sealed partial class PathLabel : ElementBase
{
    public string FontName;
    public Vector2 Position;
    public float Angle;
    public float Size;
    /// <summary>
    /// Horizontal glyph scale applied to contour X and to each advance. It defaults to 1 and is
    /// written to XML only when it differs from 1.
    /// </summary>
    public float Scale2;
    /// <summary>
    /// Per-glyph vertical advance per unit of glyph width; it also shears contour Y by the scaled
    /// X.
    /// </summary>
    public float Skew;
    /// <summary>
    /// Shears contour X by contour Y (x' = x*Scale2 + y*Offset) before the glyph is placed.
    /// </summary>
    public float Offset;
    /// <summary>
    /// When non-zero, InitStyle uses this as the label width instead of its estimate from Size and
    /// character count.
    /// </summary>
    public float Length;
    public string Text;
    /// <summary>
    /// Glyph indices used in place of Text lookups whenever UsesCodes is set.
    /// </summary>
    public List<int> CodePoints;
    public bool IsVisible;
    public bool IsLocked;
    public bool IsFixed;
    public bool UsesCodes;
    public bool IsReversed;
    [Payload(2)]
    public PathGroup Layout;
    [Payload(2)]
    public OutlineData Outline;
    public Alignment2 Alignment = Alignment2.Left;

    /// <summary>
    /// Compiled once and shared by every ReplaceHexEscapes call; each match's named group is read
    /// as a hexadecimal character code.
    /// </summary>
    private static Regex hexEscapeRegex = new Regex(ResourceStringLoader.LookupString(1372479282), RegexOptions.Compiled);

    /// <summary>
    /// Copies the arguments as given; Length, IsFixed, Layout and Outline keep their defaults, so
    /// callers that need IsFixed set it through an object initializer. codePoints may be null, as
    /// FromXml passes it.
    /// </summary>
    public PathLabel(Vector2 position, float angle, float size, Alignment2 alignment, int depth, string text, int index, string fontName = null, bool isVisible = false, bool isLocked = false, bool usesCodes = false, bool isReversed = false, float scale = 1f, float skew = 0f, float offset = 0f, List<int> codePoints = null)
    {
        Position = position;
        Angle = angle;
        Text = text;
        Size = size;
        Alignment = alignment;
        this.depth = depth;
        this.index = index;
        FontName = fontName;
        IsVisible = isVisible;
        IsLocked = isLocked;
        UsesCodes = usesCodes;
        CodePoints = codePoints;
        IsReversed = isReversed;
        Scale2 = scale;
        Skew = skew;
        Offset = offset;
    }

    /// <summary>
    /// Numbers are formatted with the current culture here, unlike ToXml, which uses
    /// Cultures.Numbers.
    /// </summary>
    public override string ToString()
    {
        string separator = ResourceStringLoader.LookupString(1372535064);
        return string.Concat(new string[]
        {
            ResourceStringLoader.LookupString(1372479248),
            Position.X.ToString(),
            separator,
            Position.Y.ToString(),
            separator,
            Angle.ToString(),
            separator,
            Size.ToString(),
            separator,
            ((int)Alignment).ToString(),
            separator,
            Text
        });
    }

    /// <summary>
    /// Translates the label and every Layout point by the same offset, editing the lists in place.
    /// </summary>
    public override void AddPoint(Vector2 offset)
    {
        Position += offset;
        if (Layout == null)
        {
            return;
        }

        foreach (List<Vector2> path in Layout.Paths)
        {
            for (int i = 0; i < path.Count; i++)
            {
                path[i] += offset;
            }
        }
    }

    /// <summary>
    /// Scales about the origin: Position and Size are multiplied, so factor 2 turns Size 10 into
    /// 20. Angle, Scale2, Skew and Offset stay as they are.
    /// </summary>
    public override void SetScale(double factor)
    {
        Position *= factor;
        Size *= (float)factor;
        if (Layout == null)
        {
            return;
        }

        foreach (List<Vector2> path in Layout.Paths)
        {
            for (int i = 0; i < path.Count; i++)
            {
                path[i] *= factor;
            }
        }
    }

    /// <summary>
    /// Rotates Position and each Layout point about center and adds the same angle to Angle, so the
    /// text direction turns with the placement.
    /// </summary>
    public override void Rotate(double angle, Vector2 center)
    {
        Position = Position.RotatedAround(angle, center);
        Angle += (float)angle;
        if (Layout == null)
        {
            return;
        }

        foreach (List<Vector2> path in Layout.Paths)
        {
            for (int i = 0; i < path.Count; i++)
            {
                path[i] = path[i].RotatedAround(angle, center);
            }
        }
    }

    /// <summary>
    /// Adds no points or indices; a label contributes nothing to collected geometry.
    /// </summary>
    public override void Collect(ref List<Vector2> points, ref List<int> indices, BoundingBox2 bounds)
    {
    }

    /// <summary>
    /// Estimates an unrotated box and expands bounds with two of its corners after rotation.
    /// </summary>
    public override void InitStyle(BoundingBox2 bounds)
    {
        // Without a stored Length, the width is guessed at 0.6 of Size per character; Size 10 with
        // "Hello" gives 30.
        double width = Length != 0f ? Length : Size * Text.Length * 0.6;
        // The box starts just below the baseline, at 0.1*Size. Its X starts at -width, which is
        // the right-aligned case, and the checks below shift it for Left and Center.
        Vector2 corner = new Vector2(-width, -Size * 0.1);
        if (Alignment == Alignment2.Left)
        {
            corner.X = 0.0;
        }
        else if (Alignment == Alignment2.Center)
        {
            // Center example: width 30 gives corner (-15, -1) for Size 10. The extent is (30, 10),
            // so at Angle 0 the box spans Position+(-15,-1) to Position+(15,9).
            corner.X *= 0.5;
        }

        // The corner and extent are rotated separately, so only the two diagonal corners are added
        // to bounds.
        corner.Rotate(Angle);
        Vector2 extent = new Vector2(width, Size);
        extent.Rotate(Angle);
        bounds.Expand(Position + corner);
        bounds.Expand(Position + corner + extent);
    }

    /// <summary>
    /// Always false for this element type.
    /// </summary>
    public override bool HasContent
    {
        get { return false; }
    }

    /// <summary>
    /// Builds a label from a split record and its raw line. fields holds the numeric columns, and
    /// the text is taken from the raw line after a marker.
    /// </summary>
    public static PathLabel ParseRecord(string[] fields, string line, string fontName, bool extended)
    {
        // If the marker is absent, IndexOf gives -1, so textStart is 0 and the whole line becomes
        // the text.
        int textStart = line.IndexOf(ResourceStringLoader.LookupString(1372573787)) + 1;
        // Any non-zero value in field 5 means Center and zero means Left; this format never yields
        // Right.
        Alignment2 alignment = int.Parse(fields[5]) != 0 ? Alignment2.Center : Alignment2.Left;
        bool usesCodes = false;
        bool isReversed = false;
        List<int> codePoints = new List<int>();
        float scale = 1f;
        float skew = 0f;
        float offset = 0f;
        string text;
        if (extended)
        {
            // Extended records add reversal, scale, skew and offset in fields 11–14 and a code
            // count in field 16.
            isReversed = Convert.ToBoolean(int.Parse(fields[11]));
            scale = float.Parse(fields[12], Cultures.Numbers);
            skew = float.Parse(fields[13], Cultures.Numbers);
            offset = float.Parse(fields[14], Cultures.Numbers);
            int codeCount = int.Parse(fields[16]);
            usesCodes = true;
            // The codes follow the count directly; a count of 3 reads fields 17, 18 and 19.
            int firstCode = 17;
            text = ReplaceHexEscapes(line.Substring(textStart), ResourceStringLoader.LookupString(1372478858));
            for (int i = firstCode; i < codeCount + firstCode; i++)
            {
                codePoints.Add(int.Parse(fields[i]));
            }
        }
        else
        {
            // Plain records are decoded fully by DecodeLabel and keep an empty code list with
            // UsesCodes false.
            text = DecodeLabel(line.Substring(textStart), ResourceStringLoader.LookupString(1372479260));
        }

        return new PathLabel(
            new Vector2(double.Parse(fields[1], Cultures.Numbers), double.Parse(fields[2], Cultures.Numbers)),
            float.Parse(fields[3], Cultures.Numbers),
            float.Parse(fields[4], Cultures.Numbers),
            alignment,
            int.Parse(fields[6]),
            text,
            int.Parse(fields[7]),
            fontName,
            Convert.ToBoolean(int.Parse(fields[9])),
            Convert.ToBoolean(int.Parse(fields[10])),
            usesCodes,
            isReversed,
            scale,
            skew,
            offset,
            codePoints);
    }

    /// <summary>
    /// Writes the label as one element. Optional attributes are passed as null when they hold their
    /// default, and LINQ to XML skips null content, so those attributes are left out.
    /// </summary>
    public override XElement ToXml(bool includeIndex, int precision = 5)
    {
        // The precision-dependent prefix is used only for Position; the other floats use
        // Cultures.Numbers.
        string prefix = ElementBase.HashPrefix(precision);
        XElement element = new XElement(ResourceStringLoader.LookupString(1372477532),
            new XAttribute(ResourceStringLoader.LookupString(1372470754), Position.Format(prefix)),
            new XAttribute(ResourceStringLoader.LookupString(1372479243), Angle.ToString(Cultures.Numbers)),
            new XAttribute(ResourceStringLoader.LookupString(1372479217), Size.ToString(Cultures.Numbers)),
            new XAttribute(ResourceStringLoader.LookupString(1372479229), ((int)Alignment).ToString()),
            new XAttribute(ResourceStringLoader.LookupString(1372479213), (Alignment == Alignment2.Center).ToString()),
            new XAttribute(ResourceStringLoader.LookupString(1372479193), FontName != null ? DrawingConverter.ReplaceByPattern(FontName, ResourceStringLoader.LookupString(1372551311)) : string.Empty),
            new XAttribute(ResourceStringLoader.LookupString(1372479178), IsVisible.ToString()),
            new XAttribute(ResourceStringLoader.LookupString(1372479159), IsLocked.ToString()),
            new XAttribute(ResourceStringLoader.LookupString(1372479138), IsFixed.ToString()),
            new XAttribute(ResourceStringLoader.LookupString(1372478876), depth.ToString()),
            Skew != 0f ? new XAttribute(ResourceStringLoader.LookupString(1372479122), Skew.ToString(Cultures.Numbers)) : null,
            Offset != 0f ? new XAttribute(ResourceStringLoader.LookupString(1372479134), Offset.ToString(Cultures.Numbers)) : null,
            Scale2 != 1f ? new XAttribute(ResourceStringLoader.LookupString(1372479114), Scale2.ToString(Cultures.Numbers)) : null,
            UsesCodes ? new XAttribute(ResourceStringLoader.LookupString(1372479092), string.Join(ResourceStringLoader.LookupString(1372572720), CodePoints)) : null,
            includeIndex ? new XAttribute(ResourceStringLoader.LookupString(1372481478), index.ToString()) : null,
            new XAttribute(ResourceStringLoader.LookupString(1372482350), DrawingConverter.ReplaceByPattern(Text, ResourceStringLoader.LookupString(1372535064))));
        // Layout is written as a child element carrying its index, with one sub-element per path
        // holding the points joined at the same precision.
        if (Layout != null)
        {
            XElement layoutElement = new XElement(ResourceStringLoader.LookupString(1372479079), new XAttribute(ResourceStringLoader.LookupString(1372479056), Layout.Index));
            for (int i = 0; i < Layout.Paths.Count; i++)
            {
                layoutElement.Add(new XElement(ResourceStringLoader.LookupString(1372479046), new XAttribute(ResourceStringLoader.LookupString(1372562150), ElementBase.JoinPoints(Layout.Paths[i], precision))));
            }

            element.Add(layoutElement);
        }

        return element;
    }

    /// <summary>
    /// Reads an element written by ToXml. Required attributes are position, angle, size and text;
    /// everything else falls back to a default when missing.
    /// </summary>
    internal static PathLabel FromXml(XElement element, int index)
    {
        // The numeric alignment wins when present. Otherwise the boolean center flag gives Center
        // or Left, and Left is used when neither is present.
        Alignment2 alignment = Alignment2.Left;
        if (element.Attribute(ResourceStringLoader.LookupString(1372479229)) != null)
        {
            alignment = (Alignment2)int.Parse(element.Attribute(ResourceStringLoader.LookupString(1372479229)).Value);
        }
        else if (element.Attribute(ResourceStringLoader.LookupString(1372479213)) != null)
        {
            alignment = bool.Parse(element.Attribute(ResourceStringLoader.LookupString(1372479213)).Value) ? Alignment2.Center : Alignment2.Left;
        }

        // A missing or unparsable depth leaves 0, because a failed int.TryParse writes 0.
        int depth = 0;
        if (element.Attribute(ResourceStringLoader.LookupString(1372478876)) != null)
        {
            int.TryParse(element.Attribute(ResourceStringLoader.LookupString(1372478876)).Value, out depth);
        }

        // A missing font attribute gives string.Empty rather than null.
        PathLabel label = new PathLabel(
            Vector2.Parse(element.Attribute(ResourceStringLoader.LookupString(1372470754)).Value),
            float.Parse(element.Attribute(ResourceStringLoader.LookupString(1372479243)).Value, Cultures.Numbers),
            float.Parse(element.Attribute(ResourceStringLoader.LookupString(1372479217)).Value, Cultures.Numbers),
            alignment,
            depth,
            element.Attribute(ResourceStringLoader.LookupString(1372482350)).Value,
            index,
            element.Attribute(ResourceStringLoader.LookupString(1372479193)) != null ? element.Attribute(ResourceStringLoader.LookupString(1372479193)).Value : string.Empty,
            false,
            false,
            false,
            false,
            1f,
            0f,
            0f,
            null);

        // Each flag is parsed after construction straight into the field. A failed TryParse writes
        // false or 0 into that field rather than leaving it unchanged.
        XAttribute attribute = element.Attribute(ResourceStringLoader.LookupString(1372479178));
        if (attribute != null)
        {
            bool.TryParse(attribute.Value, out label.IsVisible);
        }

        attribute = element.Attribute(ResourceStringLoader.LookupString(1372479159));
        if (attribute != null)
        {
            bool.TryParse(attribute.Value, out label.IsLocked);
        }

        attribute = element.Attribute(ResourceStringLoader.LookupString(1372479138));
        if (attribute != null)
        {
            bool.TryParse(attribute.Value, out label.IsFixed);
        }

        // The presence of a code list alone turns UsesCodes on; every entry must parse as an int,
        // or int.Parse throws.
        attribute = element.Attribute(ResourceStringLoader.LookupString(1372479092));
        if (attribute != null)
        {
            label.UsesCodes = true;
            label.CodePoints = new List<int>();
            string[] codes = attribute.Value.Split(new char[] { ',' });
            for (int i = 0; i < codes.Length; i++)
            {
                label.CodePoints.Add(int.Parse(codes[i]));
            }
        }

        attribute = element.Attribute(ResourceStringLoader.LookupString(1372479122));
        if (attribute != null)
        {
            float.TryParse(attribute.Value, NumberStyles.Any, Cultures.Numbers, out label.Skew);
        }

        attribute = element.Attribute(ResourceStringLoader.LookupString(1372479134));
        if (attribute != null)
        {
            float.TryParse(attribute.Value, NumberStyles.Any, Cultures.Numbers, out label.Offset);
        }

        attribute = element.Attribute(ResourceStringLoader.LookupString(1372479114));
        if (attribute != null)
        {
            float.TryParse(attribute.Value, NumberStyles.Any, Cultures.Numbers, out label.Scale2);
        }

        // Layout points are split on commas with empty entries dropped, and each token is parsed
        // by Vector2.Parse. The rebuilt PathGroup takes copies of these lists.
        XElement layoutElement = element.Element(ResourceStringLoader.LookupString(1372479079));
        if (layoutElement != null)
        {
            int layoutIndex = int.Parse(layoutElement.Attribute(ResourceStringLoader.LookupString(1372479056)).Value);
            List<List<Vector2>> paths = new List<List<Vector2>>();
            foreach (XElement pathElement in layoutElement.Elements(ResourceStringLoader.LookupString(1372479046)))
            {
                string[] points = pathElement.Attribute(ResourceStringLoader.LookupString(1372562150)).Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                paths.Add(points.Select(point => Vector2.Parse(point)).ToList());
            }

            label.Layout = new PathGroup(paths, layoutIndex);
        }

        return label;
    }

    /// <summary>
    /// Removes the first group that starts with a marker followed by o and runs to the next closing
    /// string at or after it. The cut ends one character past that string's start. If either part
    /// is missing, e is returned unchanged, and only one occurrence is removed per call.
    /// </summary>
    private static string RemoveFontGroup(string e, string o)
    {
        int f = e.IndexOf(ResourceStringLoader.LookupString(1372535021) + o);
        if (f >= 0)
        {
            if (e.IndexOf(ResourceStringLoader.LookupString(1372579188), f) >= 0)
            {
                return e.Substring(0, f) + e.Substring(e.IndexOf(ResourceStringLoader.LookupString(1372579188), f) + 1);
            }
        }
        return e;
    }

    /// <summary>
    /// Does nothing unless e contains the marker followed by o. Otherwise every o is first replaced
    /// with another string, and then each regex match becomes the character whose code is its hex
    /// group, so a group of 41 (0x41 = 65) becomes 'A'.
    /// </summary>
    public static string ReplaceHexEscapes(string e, string o)
    {
        if (e.Contains(ResourceStringLoader.LookupString(1372535021) + o))
        {
            e = e.Replace(o, ResourceStringLoader.LookupString(1372562728));
            return hexEscapeRegex.Replace(e, day => ((char)int.Parse(day.Groups[ResourceStringLoader.LookupString(1372533177)].Value, NumberStyles.HexNumber)).ToString());
        }
        return e;
    }

    /// <summary>
    /// Order matters here: literal substitutions run first, then group removals, then hex escapes.
    /// Characters produced by the hex decoding are therefore never touched by the earlier
    /// replacements.
    /// </summary>
    public static string DecodeLabel(string e, string o)
    {
        e = e.Replace(ResourceStringLoader.LookupString(1372479031), ResourceStringLoader.LookupString(1372479037));
        e = e.Replace(ResourceStringLoader.LookupString(1372479013), ResourceStringLoader.LookupString(1372478993));
        e = e.Replace(ResourceStringLoader.LookupString(1372479001), string.Empty).Replace(ResourceStringLoader.LookupString(1372478977), string.Empty);
        e = e.Replace(ResourceStringLoader.LookupString(1372478985), string.Empty);
        e = e.Replace(ResourceStringLoader.LookupString(1372475889), string.Empty);
        e = e.Replace(ResourceStringLoader.LookupString(1372475897), string.Empty);
        e = e.Replace(ResourceStringLoader.LookupString(1372475878), ResourceStringLoader.LookupString(1372475856));

        // Each call removes at most one group for its key, so repeated groups under the same key
        // after the first are kept.
        e = RemoveFontGroup(e, ResourceStringLoader.LookupString(1372564754));
        e = RemoveFontGroup(e, ResourceStringLoader.LookupString(1372475871));
        e = RemoveFontGroup(e, ResourceStringLoader.LookupString(1372475847));
        e = RemoveFontGroup(e, ResourceStringLoader.LookupString(1372475855));
        e = RemoveFontGroup(e, ResourceStringLoader.LookupString(1372475831));
        e = RemoveFontGroup(e, ResourceStringLoader.LookupString(1372470754));
        e = RemoveFontGroup(e, ResourceStringLoader.LookupString(1372475839));
        e = RemoveFontGroup(e, ResourceStringLoader.LookupString(1372525019));

        e = ReplaceHexEscapes(e, o);
        return e;
    }

    /// <summary>
    /// Lays out each glyph and returns the union of their transformed boxes, or null for empty text
    /// or a null face. o adds rotation by Angle, mi starts each glyph box from its row box, and is2
    /// enables charmap fallback in GetGlyphIndex.
    /// </summary>
    public BoundingBox2 BuildGeometry(IFontMetrics e, bool o, bool mi, bool is2)
    {
        if (string.IsNullOrEmpty(Text) || e == null)
        {
            return null;
        }

        BoundingBox2 normalizedPath = new BoundingBox2();
        // Glyph units are scaled to 1.15 times Size.
        float num = Size * 1.15f;
        double num2 = 0.0;
        double num3 = 0.0;
        Matrix4 input = o ? Matrix4.RotationZ(Angle) * Matrix4.Scale(num, num, num) : Matrix4.Scale(num, num, num);
        FontFace face = (FontFace)e;
        // With UsesCodes, CodePoints are taken as glyph indices directly, and Text is ignored for
        // layout.
        List<uint> source = UsesCodes
            ? CodePoints.Select(day => (uint)day).ToList()
            : Text.Select(day => GetGlyphIndex(face, day, is2)).ToList();
        // For Center or Right, the transformed advances of all glyphs are summed, and the start is
        // shifted back by half or all of that total.
        if (Alignment != Alignment2.Left)
        {
            Vector2 sc2 = new Vector2(0.0, 0.0);
            foreach (uint item in source)
            {
                sc2 += input.TransformPoint(new Vector32(Scale2 * e.GetWidthAt(item), Skew * e.GetWidthAt(item), 0.0)).uro;
            }

            if (Alignment == Alignment2.Center)
            {
                input *= Matrix4.Translation(-sc2.X * 0.5, -sc2.Y * 0.5, 0.0);
            }
            else if (Alignment == Alignment2.Right)
            {
                input *= Matrix4.Translation(-sc2.X, -sc2.Y, 0.0);
            }
        }

        // input accumulates: each glyph prepends a translation by the previous glyph's advance, so
        // the first glyph gets (0,0). With widths 0.5 and 0.6, Scale2 1 and Skew 0, the second
        // glyph is shifted by 0.5 and a third by 1.1.
        foreach (uint item2 in source)
        {
            input = Matrix4.Translation(num2, num3, 0.0) * input;
            // Assigned after the translation above, so these hold the advance used by the next
            // glyph.
            num2 = Scale2 * e.GetWidthAt(item2);
            num3 = Skew * e.GetWidthAt(item2);
            List<List<Vector2>> list = e.GetGroupsAt(item2);
            bool flag = false;
            for (int i = 0; i < list.Count; i++)
            {
                for (int j = 0; j < list[i].Count; j++)
                {
                    // Applies Scale2, Offset and Skew to each contour point in place. Point (1,2)
                    // with Scale2 2, Offset 0.5 and Skew 0.1 becomes (3, 2.2).
                    list[i][j] = new Vector2(list[i][j].X * Scale2 + list[i][j].Y * Offset, list[i][j].Y + list[i][j].X * Scale2 * Skew);
                    flag = true;
                }
            }

            // A glyph with no contour points and mi off still gets the lww corner of its row box,
            // so it adds at least that point to the bounds.
            BoundingBox2 normalizedPath2 = mi ? e.GetRowAt(item2) : new BoundingBox2();
            if (!flag && !mi)
            {
                normalizedPath2.Expand(e.GetRowAt(item2).lww);
            }

            foreach (List<Vector2> item3 in list)
            {
                foreach (Vector2 item4 in item3)
                {
                    normalizedPath2.Expand(item4);
                }
            }

            // The glyph box is mapped through the accumulated transform and offset by Position
            // before it joins the result.
            AddTransformedBounds(input, normalizedPath2, normalizedPath);
        }

        return normalizedPath;
    }

    /// <summary>
    /// Splits the label against outline o, with x forwarded to ClassifyPolygon and Union and y to
    /// Union. It returns itself when whole, nothing when dropped, or a list of pieces. Centered and
    /// right-aligned labels are changed in place to Left with a shifted Position.
    /// </summary>
    public List<PathLabel> SplitByOutline(IFontMetrics e, List<List<Vector2>> o, int x, int y)
    {
        FontFace face = (FontFace)e;

        // A null e casts to a null face, so an empty label or a missing font returns the label
        // itself with Layout cleared.
        if (string.IsNullOrEmpty(Text) || face == null)
        {
            Layout = null;
            return new List<PathLabel> { this };
        }

        // The style box is built on first use, with rotation on and no fallback search, and is
        // then reused for later calls.
        if (sharedStyle == null)
        {
            BoundingBox2 n = BuildGeometry(e, true, false, false);
            SetStyle(n);
        }

        // The first corner is appended again to close the ring before classification.
        List<Vector2> list = sharedStyle.Corners();
        list.Add(list[0]);
        // A result of 1 keeps the label whole, -1 drops it, and any other result goes on to
        // per-glyph splitting below.
        switch (PolygonGeometry.ClassifyPolygon(list, o, x))
        {
            case 1:
                Layout = null;
                return new List<PathLabel> { this };
            case -1:
                return new List<PathLabel>();
        }

        List<PathLabel> list2 = new List<PathLabel>();
        float num = Size * 1.15f;
        Vector2 sc = new Vector2(0.0, 0.0);
        // @is accumulates pen translations like BuildGeometry's transform. ut stays rotation and
        // scale only, and it turns each advance into a world offset added to sc.
        Matrix4 @is = Matrix4.RotationZ(Angle) * Matrix4.Scale(num, num, num);
        Matrix4 ut = Matrix4.RotationZ(Angle) * Matrix4.Scale(num, num, num);
        bool flag = false;
        List<uint> source = UsesCodes
            ? CodePoints.Select(day => (uint)day).ToList()
            : Text.Select(day => face.GetCharIndex(day)).ToList();
        // Shifting Position by half or all of the total advance and switching to Left lets every
        // piece start at Position + sc without further alignment.
        if (Alignment != Alignment2.Left)
        {
            Vector2 sc2 = new Vector2(0.0, 0.0);
            foreach (uint glyph in source)
            {
                sc2 += ut.TransformPoint(new Vector32(Scale2 * e.GetWidthAt(glyph), Skew * e.GetWidthAt(glyph), 0.0)).uro;
            }

            if (Alignment == Alignment2.Center)
            {
                Position -= sc2 / 2.0;
                Alignment = Alignment2.Left;
            }
            else if (Alignment == Alignment2.Right)
            {
                Position -= sc2;
                Alignment = Alignment2.Left;
            }
        }

        double num2 = 0.0;
        double num3 = 0.0;
        for (int j = 0; j < source.Count; j++)
        {
            @is = Matrix4.Translation(num2, num3, 0.0) * @is;
            num2 = Scale2 * e.GetWidthAt(source[j]);
            num3 = Skew * e.GetWidthAt(source[j]);
            List<List<Vector2>> list3 = e.GetGroupsAt(source[j]);
            for (int k = 0; k < list3.Count; k++)
            {
                for (int l = 0; l < list3[k].Count; l++)
                {
                    list3[k][l] = new Vector2(list3[k][l].X * Scale2 + list3[k][l].Y * Offset, list3[k][l].Y + list3[k][l].X * Scale2 * Skew);
                    // After shearing, each point is placed in world space, so contours can be
                    // tested against o directly.
                    list3[k][l] = Position + @is.TransformPoint(new Vector32(list3[k][l].X, list3[k][l].Y, 0.0)).uro;
                }
            }

            // flag3 records any contour classified -1 and flag4 any classified 1. flag2 marks the
            // glyph as cut when a contour scores 0 or when the contours mix 1 and -1, as with a
            // dot on one side and a stem on the other.
            bool flag2 = false;
            bool flag3 = false;
            bool flag4 = false;
            foreach (List<Vector2> item in list3)
            {
                int placement = PolygonGeometry.ClassifyPolygon(item, o, x);
                if (placement == -1)
                {
                    flag3 = true;
                }
                else if (placement == 1)
                {
                    flag4 = true;
                }

                if (placement == 0 || (flag4 & flag3))
                {
                    flag2 = true;
                    break;
                }
            }

            // Every contour classified -1 drops the glyph. The pen still advances so the glyphs
            // after it keep their positions, and the next whole glyph starts a new piece.
            if (!flag2 && flag3 && !flag4)
            {
                sc += ut.TransformPoint(new Vector32(num2, num3, 0.0)).uro;
                flag = true;
            }
            else if (!flag2)
            {
                // A whole glyph joins the current piece. A new piece starts only when none exists
                // yet or when the previous glyph was cut or dropped, since a cut glyph always stands alone.
                if (flag || list2.Count <= 0)
                {
                    list2.Add(new PathLabel(Position + sc, Angle, Size, Alignment, depth, string.Empty, index, FontName, IsVisible, IsLocked, UsesCodes, IsReversed, Scale2, Skew, Offset, new List<int>())
                    {
                        IsFixed = IsFixed
                    });
                }

                flag = false;
                // The character comes from Text by glyph position. With code points, the count can
                // differ from Text's length, in which case nothing is appended.
                list2[list2.Count - 1].Text = list2[list2.Count - 1].Text + (j < Text.Length ? Text[j].ToString() : string.Empty);
                // Code points are copied into a piece only when the source label had any.
                if (CodePoints != null && CodePoints.Count > 0)
                {
                    list2[list2.Count - 1].CodePoints.Add((int)source[j]);
                }

                list2[list2.Count - 1].Layout = null;
                sc += ut.TransformPoint(new Vector32(num2, num3, 0.0)).uro;
            }
            else
            {
                // A cut glyph becomes its own one-character label. It carries the clipped outline
                // and carries its own copy of the original Layout.
                flag = true;
                PathLabel awa = new PathLabel(Position + sc, Angle, Size, Alignment, depth, string.Empty, index, FontName, IsVisible, IsLocked, UsesCodes, IsReversed, Scale2, Skew, Offset, new List<int>())
                {
                    IsFixed = IsFixed
                };
                list2.Add(awa);
                list2[list2.Count - 1].Text = list2[list2.Count - 1].Text + (j < Text.Length ? Text[j].ToString() : string.Empty);
                if (CodePoints != null && CodePoints.Count > 0)
                {
                    list2[list2.Count - 1].CodePoints.Add((int)source[j]);
                }

                // The glyph contours and o are combined through PathSet.Union; the resulting rings
                // become the cut glyph's outline.
                PathSet hq = new PathSet(list3);
                PathSet hq2 = new PathSet(o);
                List<List<Vector2>> list4 = hq2.Union(hq, x, false, y).ToPointLists();
                // Each result point is taken back to glyph space by subtracting Position, applying
                // the inverse of @is, and then undoing the shear.
                Matrix4 ut2 = Matrix4.Inverse(@is);
                for (int m = 0; m < list4.Count; m++)
                {
                    for (int n = 0; n < list4[m].Count; n++)
                    {
                        list4[m][n] = ut2.TransformPoint(new Vector32(list4[m][n].X - Position.X, list4[m][n].Y - Position.Y, 0.0)).uro;
                        // Undoing x' = x*S + y*Offset and y' = y + x*S*Skew gives x = (x' -
                        // y'*Offset) / (S - S*Skew*Offset). This holds only while that divisor is
                        // non-zero, for example not with Skew 0.5 and Offset 2.
                        double num4 = Scale2 - Scale2 * Skew * Offset;
                        double num5 = (list4[m][n].X - list4[m][n].Y * Offset) / num4;
                        double num6 = list4[m][n].Y - num5 * Scale2 * Skew;
                        list4[m][n] = new Vector2(num5, num6);
                    }
                }

                // The stored text is a hash of SerializePoints' result, which is itself a hash. An
                // empty result gets a fixed string.
                string text = list4.Count > 0 ? TokenHashing.ComputeHash(SerializePoints(list4)) : ResourceStringLoader.LookupString(1372475815);
                awa.Outline = new OutlineData(list4, text);
                awa.Layout = Layout != null ? new PathGroup(Layout.Paths, Layout.Index) : null;
                // The pen advances after a cut glyph too, so later glyphs keep their positions.
                sc += ut.TransformPoint(new Vector32(num2, num3, 0.0)).uro;
            }
        }

        return list2;
    }

    /// <summary>
    /// Serializes every point with one fixed format and the invariant culture, ends each contour
    /// with a terminator, and returns a hash. Equal outlines therefore give equal results under any
    /// culture.
    /// </summary>
    public static string SerializePoints(List<List<Vector2>> e)
    {
        StringBuilder stringBuilder = new StringBuilder();
        foreach (List<Vector2> item in e)
        {
            foreach (Vector2 item2 in item)
            {
                stringBuilder.Append(item2.X.ToString(ResourceStringLoader.LookupString(1372475793), CultureInfo.InvariantCulture));
                stringBuilder.Append(ResourceStringLoader.LookupString(1372572720));
                stringBuilder.Append(item2.Y.ToString(ResourceStringLoader.LookupString(1372475793), CultureInfo.InvariantCulture));
                stringBuilder.Append(ResourceStringLoader.LookupString(1372579188));
            }

            stringBuilder.Append(ResourceStringLoader.LookupString(1372480798));
        }

        return TokenHashing.ComputeHash(stringBuilder.ToString());
    }

    /// <summary>
    /// Returns the face's glyph index for character. When searchFallback is set and the lookup
    /// gives 0, the other charmaps are tried first.
    /// </summary>
    private uint GetGlyphIndex(FontFace face, char character, bool searchFallback)
    {
        uint glyph = face.GetCharIndex(character);
        if (!searchFallback)
        {
            return glyph;
        }

        // The search is skipped for faces already marked IsFallback.
        if (glyph == 0u && !face.IsFallback)
        {
            int selected = face.GetCharmapIndex();
            for (int i = 0; i < face.GetCharmapCount(); i++)
            {
                // A charmap that fails to select is ignored, and the lookup then runs against
                // whichever charmap is still current.
                try
                {
                    face.SelectCharmap(i);
                }
                catch (Exception)
                {
                }

                // The first charmap that maps the character stays selected after the method
                // returns.
                glyph = face.GetCharIndex(character);
                if (glyph != 0u)
                {
                    break;
                }
            }

            // Once no charmap maps the character, the charmap selected before is selected again and
            // the face is marked, so later lookups skip the search.
            if (glyph == 0u)
            {
                if (selected >= 0)
                {
                    face.SelectCharmap(selected);
                }
                face.IsFallback = true;
            }
        }

        return glyph;
    }

    /// <summary>
    /// Maps all four corners of source, because after rotation any of them can be an extreme. Each
    /// is offset by this label's Position and added to target.
    /// </summary>
    private void AddTransformedBounds(Matrix4 transform, BoundingBox2 source, BoundingBox2 target)
    {
        Vector32 corner = transform.TransformPoint(new Vector32(source.lww.X, source.lww.Y, 0.0));
        target.Expand(corner.X + Position.X, corner.Y + Position.Y);
        corner = transform.TransformPoint(new Vector32(source.lwx.X, source.lwx.Y, 0.0));
        target.Expand(corner.X + Position.X, corner.Y + Position.Y);
        corner = transform.TransformPoint(new Vector32(source.lww.X, source.lwx.Y, 0.0));
        target.Expand(corner.X + Position.X, corner.Y + Position.Y);
        corner = transform.TransformPoint(new Vector32(source.lwx.X, source.lww.Y, 0.0));
        target.Expand(corner.X + Position.X, corner.Y + Position.Y);
    }

    /// <summary>
    /// Pairs clipped outlines with their hash string; the list is stored as passed, without
    /// copying.
    /// </summary>
    public sealed class OutlineData
    {
        public List<List<Vector2>> Outlines;
        public string Text;

        public OutlineData(List<List<Vector2>> e, string o)
        {
            Outlines = e;
            Text = o;
        }
    }

    /// <summary>
    /// Copies the outer list and each inner list, so element replacement through one group's lists
    /// never changes the source lists or another group.
    /// </summary>
    public sealed class PathGroup
    {
        public List<List<Vector2>> Paths;
        public int Index;

        public PathGroup(List<List<Vector2>> e, int o)
        {
            Paths = new List<List<Vector2>>();
            foreach (List<Vector2> item in e)
            {
                Paths.Add(new List<Vector2>(item));
            }

            Index = o;
        }
    }
}
