/*
 * Represents a placed text label: its anchor, rotation, height, alignment, width factor, skew,
 * flags and an optional stored outline. Labels are read from tab-separated records or XML and
 * written back to XML. When a FreeTypeFace is passed as the geometry reader, BuildShape measures
 * the laid-out glyph bounds, and ClipToPolygon splits the label glyph by glyph against a boundary.
 * In that split, whole glyphs on one side become plain text pieces, and each glyph that crosses
 * the boundary becomes a one-character piece with clipped outline points mapped back to
 * glyph-local coordinates. ClipToPolygon relies on the inherited cache, fills it through
 * BuildShape when it is empty, and also moves Anchor and clears Alignment on the label itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Text;
using System.Text.RegularExpressions;

public sealed partial class TextLabel : LayoutElement
{
    public string Tag;
    public Point2D Anchor; // insertion
    public float Angle; // rotation
    public float TextHeight; // fontsize
    public float ScaleX; // width factor
    public float Slant; // shear
    public float Shear; // shear-factor
    public TextAlignment Alignment = TextAlignment.Undefined; // paragraph alignment
    /// <summary>
    /// Stays 0 unless set by a caller; Initialize then estimates the width from TextHeight and the
    /// character count.
    /// </summary>
    public float Width;
    public string Text; // string

    /// <summary>
    /// When UseCharCodes is set, BuildShape and ClipToPolygon use these values directly as glyph
    /// ids, in place of the font.GetIndex lookup of each Text character.
    /// </summary>
    public List<int> CharCodes; // UTF-32 code points

    public bool IsFlipped;
    public bool IsReversed;
    public bool IsHidden;
    public bool UseCharCodes;
    public bool KeepSpacing;
    [BinaryTag(2)]
    public PathSet Outline;
    [BinaryTag(2)]
    public LayoutCache Layout;

    /// <summary>
    /// FirstIndex comes before the text and LastIndex after it in the argument list. IsHidden and
    /// Width are not parameters; callers set IsHidden with an object initializer.
    /// </summary>
    public TextLabel(Point2D anchor, float angle, float textHeight, TextAlignment alignment, int firstIndex, string text, int lastIndex, string tag = null, bool isFlipped = false, bool isReversed = false, bool useCharCodes = false, bool keepSpacing = false, float scaleX = 1f, float slant = 0, float shear = 0, List<int> charCodes = null)
    {
        Anchor = anchor;
        Angle = angle;
        Text = text;
        TextHeight = textHeight;
        Alignment = alignment;
        FirstIndex = firstIndex;
        LastIndex = lastIndex;
        Tag = tag;
        IsFlipped = isFlipped;
        IsReversed = isReversed;
        UseCharCodes = useCharCodes;
        CharCodes = charCodes;
        KeepSpacing = keepSpacing;

        ScaleX = scaleX;
        Slant = slant;
        Shear = shear;
    }

    /// <summary>
    /// Matches "#U+" followed by four or five hex digits. There is no IgnoreCase option, so only
    /// lowercase a–f digits match.
    /// </summary>
    static Regex UnicodeEscapeRegex = new Regex("#U\\+(?<uid>[0-9a-f]{4,5})", RegexOptions.Compiled);


    public override string ToString()
    {
        return "bmz_(" + Anchor.X.ToString() + ", " + Anchor.Y.ToString() + ", " + Angle.ToString() + " , " + TextHeight.ToString() + ". " + (int)Alignment + ", " + Text;
    }
    /// <summary>
    /// Moves the anchor and every stored outline point by the same offset. Rotation, height and
    /// Layout are left as they are.
    /// </summary>
    public override void AddItem(Point2D offset)
    {
        // translate
        Anchor += offset;
        if (Outline != null)
        {
            foreach (var linie in Outline.Paths)
            {
                for (int i = 0; i < linie.Count; i++)
                {
                    linie[i] += offset;
                }
            }
        }
    }
    /// <summary>
    /// Scales the anchor about the origin and the text height by the factor. Stored outline points
    /// are scaled the same way, so they stay aligned with the anchor.
    /// </summary>
    public override void SetScale(double factor)
    {
        // skalieren
        Anchor *= factor;
        TextHeight *= (float)factor;
        if (Outline != null)
        {
            foreach (var linie in Outline.Paths)
            {
                for (int i = 0; i < linie.Count; i++)
                {
                    linie[i] *= factor;
                }
            }
        }
    }
    /// <summary>
    /// Rotates the anchor and every outline point around center and adds the same angle to Angle,
    /// so the text turns with its position.
    /// </summary>
    public override void SetScaleFor(double angle, Point2D center)
    {
        Anchor = Anchor.RotatedAround(angle, center);
        Angle += (float)angle;
        if (Outline != null)
        {
            foreach (var linie in Outline.Paths)
            {
                for (int i = 0; i < linie.Count; i++)
                {
                    linie[i] = linie[i].RotatedAround(angle, center);
                }
            }
        }
    }
    public override void Collect(ref List<Point2D> points, ref List<int> indices, Bounds bounds)
    {
    }
    /// <summary>
    /// Expands bounds by an estimated box rather than by real glyph shapes. Text must be non-null
    /// when Width is 0.
    /// </summary>
    public override void Initialize(Bounds bounds)
    {
        // For example, with Width 0, TextHeight 2 and Text "abc", wm is 2·3·0.6 = 3.6 and hx is
        // −0.2, so movevec starts as (−3.6, −0.2).
        double wm = Width != 0f ? Width : TextHeight * Text.Length * 0.6;
        double hx = -TextHeight * 0.1;
        Point2D movevec = new Point2D(-wm, hx);

        // Unaligned text starts at the anchor and keeps no horizontal shift. Centred text is
        // shifted back by half the width, giving (−1.8, −0.2) in the example. Any other alignment
        // keeps the full −3.6.
        if (Alignment == TextAlignment.Undefined) // no paragraph alignment defined
        {
            movevec.X = 0f;
        }
        else if (Alignment == TextAlignment.Zentriert) // Text's center is placement reference
        {
            movevec.X /= 2f;
        }
        // The offset and the width/height diagonal are both passed through Rotate with Angle
        // before they are added to the anchor. The two expanded points are opposite corners of the
        // box.
        movevec.Rotate((float)Angle);
        Point2D corner = new Point2D(wm, TextHeight);
        corner.Rotate((float)Angle);
        bounds.Expand(Anchor + movevec);
        bounds.Expand(Anchor + movevec + corner);
    }

    public override bool IsValid()
    {
        return false;
    }

    /// <summary>
    /// Builds a label from a tab-separated record. fields[1..7], fields[9] and fields[10] are
    /// always read. When extended is set, fields[11..14], fields[16] and the char-code list after
    /// it are read as well.
    /// </summary>
    public static TextLabel FromRecord(string[] fields, string line, string tag, bool extended)
    {
        int i;
        // The text is everything after the first tab. If the line has no tab, IndexOf returns −1
        // and the whole line is used.
        int idOfString = line.IndexOf("\t") + 1;
        var charCodes = new List<int>();
        float scaleX = 1f, slant = 0f, shear = 0f;
        string input;

        bool snej = false;
        bool isScript = false;

        // Extended records always produce a label with UseCharCodes set. Field 11 is passed on as
        // KeepSpacing, because isScript sits in the keepSpacing position of the constructor call.
        if (extended)
        {
            isScript = System.Convert.ToBoolean(int.Parse(fields[11]));
            scaleX = float.Parse(fields[12], Cultures.Invariant);
            slant = float.Parse(fields[13], Cultures.Invariant);
            shear = float.Parse(fields[14], Cultures.Invariant);
            // Field 16 gives the number of codes, which start at field 17. A count of 3, for
            // example, reads fields 17, 18 and 19.
            int szList = int.Parse(fields[16]);

            snej = true;
            int idOfParsedArray = 17;

            // Extended text only has its "#U+" escapes decoded. Plain records go through the full
            // SanitizeText cleanup, with a different code.
            input = DecodeUnicodeEscapes(line.Substring(idOfString), "95");

            for (i = idOfParsedArray; i < szList + idOfParsedArray; i++)
            {
                charCodes.Add(int.Parse(fields[i]));
            }
        }
        else
        {
            input = SanitizeText(line.Substring(idOfString), "90");
        }

        // Any nonzero field 5 gives centred alignment, and zero gives Undefined. Fields 6 and 7
        // become FirstIndex and LastIndex, and fields 9 and 10 become IsFlipped and IsReversed.
        return new TextLabel(
            new Point2D(
                double.Parse(fields[1], Cultures.Invariant),
                double.Parse(fields[2], Cultures.Invariant)),
                float.Parse(fields[3], Cultures.Invariant),
                float.Parse(fields[4], Cultures.Invariant),
                int.Parse(fields[5]) != 0 ? TextAlignment.Zentriert : TextAlignment.Undefined,
                int.Parse(fields[6]),
                input,
                int.Parse(fields[7]),
                tag,
                Convert.ToBoolean(int.Parse(fields[9])),
                Convert.ToBoolean(int.Parse(fields[10])),
                snej,
                isScript,
                scaleX,
                slant,
                shear,
                charCodes
            );
    }
    /// <summary>
    /// Writes the label as a TextObj element. Slant, Shear, WidthFactor, Unicodes and META_LayoutID
    /// appear only when they differ from their defaults or are asked for, because LINQ to XML skips
    /// null content.
    /// </summary>
    public override XElement ToXml(bool withLayout, int precision = 5)
    {
        // Alignment is written twice: as the numeric ParaAlign and as the boolean Center. FromXml
        // reads ParaAlign first. The flags are stored under different names: IsFlipped as
        // IsReplacement, IsReversed as IsOrthogonal and IsHidden as HasDrawingLines.
        XElement xelement = new XElement("TextObj",
                            new XAttribute("Position", Anchor.Format(LayoutElement.Indent(precision))),
                            new XAttribute("Rotation", Angle.ToString(Cultures.Invariant)),
                            new XAttribute("FontSize", TextHeight.ToString(Cultures.Invariant)),
                            new XAttribute("ParaAlign", ((int)Alignment).ToString()),
                            new XAttribute("Center", (Alignment == TextAlignment.Zentriert).ToString()),
                            new XAttribute("Tag", Tag != null ? DrawingLoader.ReplaceText(Tag, "--") : string.Empty),
                            new XAttribute("IsReplacement", IsFlipped.ToString()),
                            new XAttribute("IsOrthogonal", IsReversed.ToString()),
                            new XAttribute("HasDrawingLines", IsHidden.ToString()),
                            new XAttribute("META_TextStyleID", FirstIndex.ToString()),
                            Slant != 0f ? new XAttribute("Shear", Slant.ToString(Cultures.Invariant)) : null,
                            Shear != 0f ? new XAttribute("ShearZ", Shear.ToString(Cultures.Invariant)) : null,
                            ScaleX != 1 ? new XAttribute("WidthFactor", ScaleX.ToString(Cultures.Invariant)) : null,
                            UseCharCodes ? new XAttribute("Unicodes", string.Join(",", CharCodes)) : null,
                            withLayout ? new XAttribute("META_LayoutID", LastIndex.ToString()) : null,
                            new XAttribute("String", DrawingLoader.ReplaceText(Text, "--")));
        // Each outline path becomes its own IfTextZeile child. PathSet.Index is stored as the
        // count attribute, and FromXml passes it back unchanged.
        if (Outline != null)
        {
            XElement xelement2 = new XElement("ifTextZeile",
                new XAttribute("count", Outline.Index));
            for (int i = 0; i < Outline.Paths.Count; i++)
            {
                xelement2.Add(new XElement("IfTextZeile", new XAttribute("IfOpenElements", LayoutElement.JoinItems(Outline.Paths[i], precision))));
            }
            xelement.Add(xelement2);
        }
        return xelement;
    }
    /// <summary>
    /// Reverses ToXml. Position, Rotation, FontSize and String are required, because their Value is
    /// read without a null check. LastIndex comes from the caller, not from META_LayoutID.
    /// </summary>
    internal static TextLabel FromXml(XElement element, int lastIndex)
    {
        // find paragraph alignment
        TextAlignment d = TextAlignment.Undefined;
        // ParaAlign takes priority. Center is used only when ParaAlign is absent, and with neither
        // present the alignment stays Undefined.
        if (element.Attribute("ParaAlign") != null) d = (TextAlignment)int.Parse(element.Attribute("ParaAlign").Value);
        else if (element.Attribute("Center") != null) d = Convert.ToBoolean(element.Attribute("Center").Value) ? TextAlignment.Zentriert : TextAlignment.Undefined;

        int result = 0;
        // A missing or non-numeric META_TextStyleID leaves FirstIndex at 0.
        if (element.Attribute("META_TextStyleID") != null)
        {
            Int32.TryParse(element.Attribute("META_TextStyleID").Value, out result);
        }



        TextLabel label = new TextLabel(Point2D.Parse(element.Attribute("Position").Value), float.Parse(element.Attribute("Rotation").Value, Cultures.Invariant),
            float.Parse(element.Attribute("FontSize").Value, Cultures.Invariant), d,
            result, element.Attribute("String").Value, lastIndex, element.Attribute("Tag") != null ? element.Attribute("Tag").Value : string.Empty);

        // Retrieve extended attributes
        XAttribute replacement = element.Attribute("IsReplacement");
        // Each flag is parsed straight into the label's field. A value that TryParse rejects
        // leaves that flag false.
        if (replacement != null)
        {
            Boolean.TryParse(replacement.Value, out label.IsFlipped);
        }
        XAttribute ortho = element.Attribute("IsOrthogonal");
        if (ortho != null)
        {
            Boolean.TryParse(ortho.Value, out label.IsReversed);
        }
        XAttribute drawingLines = element.Attribute("HasDrawingLines");
        if (drawingLines != null)
        {
            Boolean.TryParse(drawingLines.Value, out label.IsHidden);
        }
        XAttribute code32;
        code32 = element.Attribute("Unicodes");
        if (code32 != null)
        {
            // The presence of Unicodes alone turns on UseCharCodes. Empty entries such as a
            // trailing comma are dropped, but any other entry that is not an integer makes
            // Int32.Parse throw.
            label.UseCharCodes = true;
            label.CharCodes = new List<int>();
            var unicodes = code32.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < unicodes.Length; i++)
            {
                label.CharCodes.Add(Int32.Parse(unicodes[i]));
            }
        }
        XAttribute attr_shear_x = element.Attribute("Shear");
        if (attr_shear_x != null)
        {
            float.TryParse(attr_shear_x.Value, System.Globalization.NumberStyles.Any, Cultures.Invariant, out label.Slant);
        }
        XAttribute attr_shear_z = element.Attribute("ShearZ");
        if (attr_shear_z != null)
        {
            float.TryParse(attr_shear_z.Value, System.Globalization.NumberStyles.Any, Cultures.Invariant, out label.Shear);
        }
        XAttribute attr_widthfactor = element.Attribute("WidthFactor");
        if (attr_widthfactor != null)
        {
            float.TryParse(attr_widthfactor.Value, System.Globalization.NumberStyles.Any, Cultures.Invariant, out label.ScaleX);
        }

        // Read IF text
        XElement ifTextLines = element.Element("ifTextZeile");
        // The outline is rebuilt from each IfTextZeile child by splitting on commas and parsing
        // each piece with Point2D.Parse. The count attribute is kept only as the PathSet index.
        if (ifTextLines != null)
        {
            int IfCount = int.Parse(ifTextLines.Attribute("count").Value);
            List<List<Point2D>> lines = new List<List<Point2D>>();

            foreach (var item in ifTextLines.Elements("IfTextZeile"))
            {
                string[] dataPoints = item.Attribute("IfOpenElements").Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                lines.Add(dataPoints.Select(Point2D.Parse).ToList());
            }
            label.Outline = new PathSet(lines, IfCount);
        }

        return label;
    }
    /// <summary>
    /// Removes only the first "#U+" + code sequence, from "#" through the next ';'. For example,
    /// "ab#U+B3;cd" becomes "abcd". If no ';' follows, the text is returned unchanged.
    /// </summary>
    private static string RemoveCodeSequence(string text, string code)
    {
        int num = text.IndexOf("#U+" + code);
        if (num >= 0 && text.IndexOf(';', num) >= 0)
        {
            return text.Substring(0, num) + text.Substring(text.IndexOf(';', num) + 1);
        }
        return text;
    }

    /// <summary>
    /// Does nothing unless the text contains "#U+" followed by code.
    /// </summary>
    private static string DecodeUnicodeEscapes(string text, string code)
    {
        if (text.Contains("#U+" + code))
        {
            // This removes every occurrence of code anywhere in the text, not only the one after
            // "#U+". The regex then sees whatever digits remain. For example, with code "95",
            // "#U+950041" becomes "#U+0041", and that is replaced by the char with value 0x41.
            text = text.Replace(code, string.Empty);

            // Parse the string and convert embedded UTF-32 codes (5-char hex) to 16 bit Unicodes (4-char hex)
            return UnicodeEscapeRegex.Replace(text, (Match match) =>
            {
                return ((char)int.Parse(match.Groups["uid"].Value, System.Globalization.NumberStyles.HexNumber)).ToString();
            });

        }
        return text;
    }

    public static string SanitizeText(string text, string code)
    {
        // The order matters: format sequences are rewritten or dropped before the code-sequence
        // removals and the final escape decoding, so later steps see the cleaned text.
        text = text.Replace("\\P", "\n");
        text = text.Replace("\\x22c5", "⋅");
        text = text.Replace("\\U+208A", string.Empty).Replace("\\U+208B", string.Empty);
        text = text.Replace("\\L", string.Empty);
        text = text.Replace("\\l", string.Empty);
        text = text.Replace("\\O", string.Empty);

        // "\W1" becomes "\W" plus a space, so the two characters are kept with a trailing space.
        text = text.Replace("\\W1", "\\W ");

        text = RemoveCodeSequence(text, "B3");
        text = RemoveCodeSequence(text, "2126");
        text = RemoveCodeSequence(text, "2A2F");
        text = RemoveCodeSequence(text, "3A9");
        text = RemoveCodeSequence(text, "394");
        text = RemoveCodeSequence(text, "1D7D");
        text = RemoveCodeSequence(text, "03D5");
        text = RemoveCodeSequence(text, "C2");
        // Decoding runs last, so sequences already cut out by RemoveCodeSequence are not decoded.
        text = DecodeUnicodeEscapes(text, code);
        return text;
    }

    /// <summary>
    /// Computes the laid-out box of the rendered text in drawing coordinates. reader must be a
    /// FreeTypeFace, because of the cast below. rotate decides whether Angle is applied. Returns
    /// null for empty text or a null reader.
    /// </summary>
    public Bounds BuildShape(IGeometryReader reader, bool rotate, bool useFaceBounds, bool useFallback)
    {
        if (string.IsNullOrEmpty(Text) || reader == null)
        {
            return null;
        }

        Bounds result = new Bounds();
        // Glyph units are scaled to 1.15 times the text height, and ClipToPolygon uses the same
        // line height.
        float colHeight = TextHeight * 1.15f;
        double shearX = 0d, shearZ = 0d;

        var alignedToBaseline = rotate
            ? Identifier.CreateRotationZ(Angle) * Identifier.CreateScale(colHeight, colHeight, colHeight)
            : Identifier.CreateScale(colHeight, colHeight, colHeight);

        FreeTypeFace font = (FreeTypeFace)reader;
        Func<char, uint> charToUtf32 = (char c) => ResolveGlyphIndex(font, c, useFallback);

        // Each entry is a glyph id: either a stored CharCodes value or the lookup of a Text
        // character through ResolveGlyphIndex.
        var code32 = UseCharCodes ? CharCodes.Select(p => (uint)p).ToList() : Text.Select(charToUtf32).ToList();

        // Move string so anchor is at origo
        if (Alignment != TextAlignment.Undefined)
        {
            Point2D totalDimensions = new Point2D(0f, 0f);
            // Sums the advance of every glyph, transformed into drawing units. Centred or
            // right-aligned text is then moved back by half or by the whole of that total.
            foreach (uint c in code32)
            {
                totalDimensions += alignedToBaseline.TransformPoint(new Vector3(ScaleX * reader.GetVertexX(c), Slant * reader.GetVertexX(c), 0f)).XY;
            }

            if (Alignment == TextAlignment.Zentriert) // move reference point to center of text
            {
                alignedToBaseline *= Identifier.CreateTranslation(-totalDimensions.X / 2, -totalDimensions.Y / 2, 0f);
            }
            else if (Alignment == TextAlignment.Right) // move reference point to end of text
            {
                alignedToBaseline *= Identifier.CreateTranslation(-totalDimensions.X, -totalDimensions.Y, 0f);
            }
        }

        // The translation added at each step is the advance of the previous glyph, so the first
        // glyph sits at the start and the offsets add up. For example, with advances 0.5 and 0.6,
        // the third glyph is placed at 1.1.
        foreach (uint c in code32)
        {
            alignedToBaseline = Identifier.CreateTranslation(shearX, shearZ, 0f) * alignedToBaseline;

            // Despite their names, shearX and shearZ hold the advance of the current glyph:
            // ScaleX·width along the baseline and Slant·width across it.
            shearX = ScaleX * reader.GetVertexX(c);
            shearZ = Slant * reader.GetVertexX(c);

            var outlines = reader.GetSegments(c);

            // shear glyph lines
            bool isSheared = false;
            // Each point (x, y) becomes (x·ScaleX + y·Shear, y + x·ScaleX·Slant). For example,
            // with ScaleX 1, Shear 0.2 and Slant 0, the point (1, 1) becomes (1.2, 1). isSheared
            // ends up true whenever the glyph has any point.
            for (int ln = 0; ln < outlines.Count; ln++)
            {
                for (int i = 0; i < outlines[ln].Count; i++)
                {
                    // Shear - controls shear direction
                    outlines[ln][i] = new Point2D(outlines[ln][i].X * ScaleX + outlines[ln][i].Y * Shear, outlines[ln][i].Y + outlines[ln][i].X * ScaleX * Slant);
                    isSheared = true;
                }
            }

            // For a glyph with no outline points, such as a space, the face minimum is added, so
            // the glyph still contributes a point to the result.
            Bounds boundaries = useFaceBounds ? reader.GetFace(c) : new Bounds();
            if (!isSheared && !useFaceBounds)
                boundaries.Expand(reader.GetFace(c).Min);

            foreach (var outline in outlines)
            {
                foreach (var point in outline)
                {
                    boundaries.Expand(point);
                }
            }

            // Adds this glyph's box, taken through the current transform, to the running result.
            AddTransformedBounds(alignedToBaseline, boundaries, result);
        }
        return result;
    }

    /// <summary>
    /// Splits this label against boundary, using ClassifyOutline results 1, −1 and 0 (and anything
    /// else). Returns the label itself, no label, or a list of pieces. Each piece copies the style
    /// fields and carries a run of glyphs.
    /// </summary>
    public List<TextLabel> ClipToPolygon(IGeometryReader reader, List<List<Point2D>> boundary, int tolerance, int mode)
    {
        List<TextLabel> labels = new List<TextLabel>();
        FreeTypeFace font = (FreeTypeFace)reader;
        // The cast turns a null reader into a null font, so empty text or no reader keeps the
        // label whole, with its stored outline dropped.
        if (string.IsNullOrEmpty(Text) || font == null)
        {
            Outline = null;
            return new List<TextLabel> { this };
        }

        // The label's overall box is built once and kept in the inherited cache. Later calls reuse
        // it even if the reader differs.
        if (cache == null)
        {
            Bounds bounds = BuildShape(reader, true, false, false);
            SetCache(bounds);
        }
        // The first corner is appended again, so the corner list is closed before it is
        // classified.
        List<Point2D> cachedOutline = cache.Corners();
        cachedOutline.Add(cachedOutline[0]);
        // A result of 1 keeps the whole label and −1 drops it. Any other value falls through to
        // the glyph-by-glyph split.
        int classification = GeometryUtils.ClassifyOutline(cachedOutline, boundary, tolerance);
        if (classification == 1)
        {
            Outline = null;
            return new List<TextLabel> { this };
        }
        if (classification == -1)
        {
            return new List<TextLabel>();
        }
        float lineHeight = TextHeight * 1.15f;
        Point2D corsor = new Point2D(0f, 0f);
        // Both transforms start as rotation times scale. alignedToBaseline gathers the glyph
        // translations, while txt stays fixed and turns advances into the anchor-relative cursor
        // step.
        var alignedToBaseline = Identifier.CreateRotationZ(Angle) * Identifier.CreateScale((double)lineHeight, (double)lineHeight, (double)lineHeight);
        Identifier txt = Identifier.CreateRotationZ(Angle) * Identifier.CreateScale((double)lineHeight, (double)lineHeight, (double)lineHeight);
        bool startNew = false;
        var code32 = UseCharCodes ? CharCodes.Select(p => (uint)p).ToList() : Text.Select(c => font.GetIndex(c)).ToList();
        double advanceX = 0d;
        double shearZ = 0d;
        // Unlike BuildShape, this shifts Anchor itself and then sets Alignment to Undefined. The
        // label and every piece made from it then measure from the start of the text.
        if (Alignment != TextAlignment.Undefined)
        {
            Point2D totalDimensions = new Point2D(0f, 0f);
            foreach (uint c in code32)
            {
                Point2D previous = totalDimensions;
                Vector3 advance = txt.TransformPoint(new Vector3(ScaleX * reader.GetVertexX(c), Slant * reader.GetVertexX(c), 0f));
                totalDimensions = previous + advance.XY;
            }
            switch (Alignment)
            {
                case TextAlignment.Zentriert: // center is reference
                    Anchor -= totalDimensions / 2f;
                    Alignment = TextAlignment.Undefined;
                    break;
                case TextAlignment.Right: // end point is reference
                    Anchor -= totalDimensions;
                    Alignment = TextAlignment.Undefined;
                    break;
            } // Undefined or left is start point as reference - nothing to do
        }
        // Text[i] is read with the glyph index, so when UseCharCodes is set, Text needs at least
        // as many characters as CharCodes.
        for (int i = 0; i < code32.Count; i++)
        {
            // As in BuildShape, each glyph is translated by the previous glyph's advance before
            // its own advance is read.
            alignedToBaseline = Identifier.CreateTranslation(advanceX, shearZ, 0f) * alignedToBaseline;
            advanceX = ScaleX * reader.GetVertexX(code32[i]);
            shearZ = Slant * reader.GetVertexX(code32[i]);
            var outlines = reader.GetSegments(code32[i]);
            for (int j = 0; j < outlines.Count; j++)
            {
                for (int k = 0; k < outlines[j].Count; k++)
                {
                    outlines[j][k] = new Point2D(outlines[j][k].X * ScaleX + outlines[j][k].Y * Shear, outlines[j][k].Y + outlines[j][k].X * ScaleX * Slant);

                    // After the shear, points are taken into drawing coordinates by the current
                    // transform and Anchor, so they can be compared with the boundary.
                    outlines[j][k] = Anchor + alignedToBaseline.TransformPoint(new Vector3(outlines[j][k].X, outlines[j][k].Y, 0f)).XY;
                }
            }
            // A glyph counts as crossing if any outline returns 0, or if some outlines return −1
            // and others 1. Classification stops at the first such outline.
            bool crossesBoundary = false;
            bool hasOutside = false;
            bool hasInside = false;
            foreach (var outline in outlines)
            {
                int position = GeometryUtils.ClassifyOutline(outline, boundary, tolerance);
                if (position == -1)
                {
                    hasOutside = true;
                }
                else if (position == 1)
                {
                    hasInside = true;
                }
                if (position == 0 || (hasInside && hasOutside))
                {
                    crossesBoundary = true;
                    break;
                }
            }
            // A glyph whose outlines all return −1 adds no text. It only moves the cursor and
            // forces the next kept glyph to start a new piece.
            if (!crossesBoundary && hasOutside && !hasInside)
            {
                startNew = true;
                Point2D previous = corsor;
                Vector3 advance = txt.TransformPoint(new Vector3(advanceX, shearZ, 0f));
                corsor = previous + advance.XY;
            }
            else if (!crossesBoundary)
            {
                // A glyph counted as kept joins the current piece unless the previous glyph was
                // skipped or clipped. A glyph with no outlines, such as a space, also lands here,
                // because none of the three flags is set.
                if (startNew || labels.Count <= 0)
                {
                    labels.Add(new TextLabel(Anchor + corsor, Angle, TextHeight, Alignment, FirstIndex, string.Empty, LastIndex, Tag, IsFlipped, IsReversed, UseCharCodes, KeepSpacing, ScaleX, Slant, Shear, new List<int>()) { IsHidden = IsHidden });
                }
                startNew = false;
                // CharCodes is appended only when the label has codes, so pieces of plain text
                // keep an empty list.
                labels[labels.Count - 1].Text += Text[i].ToString();
                if (CharCodes != null && CharCodes.Count > 0)
                {
                    labels[labels.Count - 1].CharCodes.Add((int)code32[i]);
                }
                labels[labels.Count - 1].Outline = null; // unable to update baseline line nesting honestly at a later time

                Point2D previous = corsor;
                Vector3 advance = txt.TransformPoint(new Vector3(advanceX, shearZ, 0f));
                corsor = previous + advance.XY;
            }
            else
            {
                // A crossing glyph always gets its own one-character piece. startNew makes the
                // following kept glyph open a fresh piece.
                startNew = true;
                var label = new TextLabel(Anchor + corsor, Angle, TextHeight, Alignment, FirstIndex, string.Empty, LastIndex, Tag, IsFlipped, IsReversed, UseCharCodes, KeepSpacing, ScaleX, Slant, Shear, new List<int>()) { IsHidden = IsHidden };
                labels.Add(label);
                labels[labels.Count - 1].Text += Text[i].ToString();
                if (CharCodes != null && CharCodes.Count > 0)
                {
                    labels[labels.Count - 1].CharCodes.Add((int)code32[i]);
                }
                // The glyph's outlines and the boundary are combined through PolygonSet.Union with
                // the given tolerance and mode. The resulting paths are what the piece stores.
                var glyphSet = new PolygonSet(outlines);
                var boundarySet = new PolygonSet(boundary);
                var clipped = boundarySet.Union(glyphSet, tolerance, false, mode).ToNestedPoints();
                var inverse = Identifier.Invert(alignedToBaseline);
                for (int l = 0; l < clipped.Count; l++)
                {
                    for (int m = 0; m < clipped[l].Count; m++)
                    {
                        // Each clipped point is made relative to Anchor and passed back through
                        // the inverted transform. The shear is then solved in reverse. For
                        // example, with ScaleX 1, Shear 0.2 and Slant 0, the point (1.2, 1) gives
                        // x = (1.2 − 0.2)/1 = 1 and y = 1.
                        clipped[l][m] = inverse.TransformPoint(new Vector3(clipped[l][m].X - Anchor.X, clipped[l][m].Y - Anchor.Y, 0f)).XY;
                        // This is the determinant of the shear mapping. It is zero when ScaleX is
                        // 0 or when Slant·Shear is 1, and floating-point division then yields
                        // infinity or NaN.
                        float denominator = ScaleX - ScaleX * Slant * Shear;
                        double unshearedX = (clipped[l][m].X - clipped[l][m].Y * Shear) / denominator;
                        double unshearedY = clipped[l][m].Y - unshearedX * ScaleX * Slant;
                        clipped[l][m] = new Point2D(unshearedX, unshearedY);
                    }
                }
                // SerializePoints already returns a hash, so the key is the hash of that hash
                // text. A piece with no clipped paths gets the fixed key "no lines".
                string dataPoints = clipped.Count > 0 ? HashUtil.GetMd5OfText(SerializePoints(clipped)) : "no lines";
                label.Layout = new LayoutCache(clipped, dataPoints);
                // The piece gets its own copy of the PathSet.
                label.Outline = Outline != null ? new PathSet(Outline.Paths, Outline.Index) : null;

                Point2D previous = corsor;
                Vector3 advance = txt.TransformPoint(new Vector3(advanceX, shearZ, 0f));
                corsor = previous + advance.XY;
            }
        }
        return labels;
    }
    /// <summary>
    /// Writes each point as "x,y;" with up to three decimals in invariant culture and closes each
    /// path with '|'. For example, a single path [(1.5, 2)] becomes "1.5,2;|". The result is
    /// returned as an MD5 text.
    /// </summary>
    public static string SerializePoints(List<List<Point2D>> paths)
    {
        StringBuilder stringBuilder = new StringBuilder();
        foreach (var path in paths)
        {
            foreach (Point2D point in path)
            {
                stringBuilder.Append(point.X.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture));
                stringBuilder.Append(',');
                stringBuilder.Append(point.Y.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture));
                stringBuilder.Append(';');
            }
            stringBuilder.Append('|');
        }
        return HashUtil.GetMd5OfText(stringBuilder.ToString());
    }
    /// <summary>
    /// Returns the glyph index for a character, with 0 meaning no glyph. Enabled lives on the
    /// shared font object, so the fallback decision carries over to every later call with that
    /// face.
    /// </summary>
    private uint ResolveGlyphIndex(FreeTypeFace font, char character, bool useFallback)
    {
        uint index = font.GetIndex(character);
        if (!useFallback)
        {
            return index;
        }
        // Charmaps are searched only when the lookup missed and Enabled is still false. Selection
        // failures are ignored. If no charmap finds the glyph, the charmap selected before is
        // selected again and Enabled is set, so later misses skip the search.
        if (index == 0u && !font.Enabled)
        {
            int selected = font.GetCharmapIndex();
            for (int i = 0; i < font.GetCharmapCount(); i++)
            {
                try
                {
                    font.SelectCharmap(i);
                }
                catch (Exception)
                {
                }
                index = font.GetIndex(character);
                // When a charmap finds the glyph, the loop stops and that charmap stays selected
                // for later lookups.
                if (index != 0u)
                {
                    break;
                }
            }
            if (index == 0u)
            {
                if (selected >= 0)
                {
                    font.SelectCharmap(selected);
                }
                font.Enabled = true;
            }
        }
        return index;
    }
    /// <summary>
    /// All four corners are transformed, not just Min and Max, because a rotated box can reach its
    /// extremes at any corner. Each corner is offset by Anchor before the result is expanded.
    /// </summary>
    private void AddTransformedBounds(Identifier transform, Bounds glyphBounds, Bounds result)
    {
        Vector3 point = transform.TransformPoint(new Vector3(glyphBounds.Min.X, glyphBounds.Min.Y, 0f));
        result.Expand(point.X + Anchor.X, point.Y + Anchor.Y);
        point = transform.TransformPoint(new Vector3(glyphBounds.Max.X, glyphBounds.Max.Y, 0f));
        result.Expand(point.X + Anchor.X, point.Y + Anchor.Y);
        point = transform.TransformPoint(new Vector3(glyphBounds.Min.X, glyphBounds.Max.Y, 0f));
        result.Expand(point.X + Anchor.X, point.Y + Anchor.Y);
        point = transform.TransformPoint(new Vector3(glyphBounds.Max.X, glyphBounds.Min.Y, 0f));
        result.Expand(point.X + Anchor.X, point.Y + Anchor.Y);
    }

    /// <summary>
    /// Holds outline paths together with an integer that ToXml writes as the count attribute.
    /// </summary>
    public sealed class PathSet
    {
        public List<List<Point2D>> Paths;
        public int Index;
        /// <summary>
        /// Copies each inner list, so later changes to the caller's lists do not reach this set.
        /// </summary>
        public PathSet(List<List<Point2D>> paths, int index)
        {
            Paths = new List<List<Point2D>>();
            foreach (var list in paths)
            {
                Paths.Add(new List<Point2D>(list));
            }
            Index = index;
        }
    }

    /// <summary>
    /// Holds the clipped glyph-local paths of a piece along with their hash key. The list passed in
    /// is stored as it is, without a copy.
    /// </summary>
    public sealed class LayoutCache
    {
        public List<List<Point2D>> Points;
        public string Key;

        public LayoutCache(List<List<Point2D>> points, string key)
        {
            Points = points;
            Key = key;
        }
    }
}
