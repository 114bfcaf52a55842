/*
 * Holds one piece of placed text, with its position, rotation, size, anchor, character codes and
 * optional outline contours, and moves, scales, rotates, measures, reads, writes and splits it.
 * Bounds come two ways: InitializeContext guesses them from size and text length, while
 * BuildGeometry walks every font glyph through a per-character matrix that builds up the advances
 * as it goes. FromFields reads a delimited line and FromXml reads an element written by
 * ToXElement. Split sorts each character against a boundary and returns inside runs as plain text
 * and crossing characters with clipped paths mapped back to glyph space. Glyph lookup can switch
 * the font's active charmap, and that choice stays on the face for later calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

/// <summary>
/// Row, Column and the context box used by Split come from ShapeBase. The constructor leaves Width,
/// IsSolid, Outline and Path at their default values.
/// </summary>
public sealed class Glyph : ShapeBase
{
    public string Label;
    public Vector2 Position;
    public float Rotation;
    public float Size;
    /// <summary>
    /// Horizontal scale for glyph X coordinates and advance widths. It defaults to 1, and
    /// ToXElement writes it only when it differs from 1.
    /// </summary>
    public float Advance;
    /// <summary>
    /// Vertical shift per unit of scaled X. It adds X*Advance*Shear to each glyph point's Y, and
    /// Shear times the advance gives the vertical step to the next character.
    /// </summary>
    public float Shear;
    /// <summary>
    /// Horizontal lean that adds Y*Slant to each glyph point's X. It does not change the advance.
    /// </summary>
    public float Slant;
    /// <summary>
    /// When nonzero, InitializeContext uses this width instead of estimating one from the text
    /// length.
    /// </summary>
    public float Width;
    public string Text;
    /// <summary>
    /// Glyph indices used instead of Text when UsesCodes is set. It may be null when the object
    /// comes from the constructor or from FromXml without a codes attribute.
    /// </summary>
    public List<int> Codes;
    public bool IsLocked;
    public bool IsHidden;
    public bool IsSolid;
    public bool UsesCodes;
    public bool IsClosed;

    /// <summary>
    /// Extra contours that WriteElement, WriteNumber and RotateAround move along with Position, and
    /// that ToXElement writes as a child element. Split clears it on pieces that are wholly inside.
    /// </summary>
    [Payload(2)]
    public ContourSet Outline;

    /// <summary>
    /// Set only by Split on pieces made from crossing characters. It holds the clipped contours in
    /// unscaled glyph space together with a hash key.
    /// </summary>
    [Payload(2)]
    public PathData Path;

    public TextAlign Anchor = TextAlign.Left;

    /// <summary>
    /// Stores every argument as given. _codes is not copied, so the caller's list is shared with
    /// this glyph.
    /// </summary>
    public Glyph(Vector2 _position, float _rotation, float _size, TextAlign _anchor, int _row, string _text, int _column, string _label = null, bool _isLocked = false, bool _isHidden = false, bool _usesCodes = false, bool _isClosed = false, float _advance = 1, float _shear = 0, float _slant = 0, List<int> _codes = null)
    {
        this.Position = _position;
        this.Rotation = _rotation;
        this.Text = _text;
        this.Size = _size;
        this.Anchor = _anchor;
        this.Row = _row;
        this.Column = _column;
        this.Label = _label;
        this.IsLocked = _isLocked;
        this.IsHidden = _isHidden;
        this.UsesCodes = _usesCodes;
        this.Codes = _codes;
        this.IsClosed = _isClosed;
        this.Advance = _advance;
        this.Shear = _shear;
        this.Slant = _slant;
    }

    /// <summary>
    /// Built once and shared by every ResolveEscapes call. Its pattern must define the named group
    /// that ResolveEscapes reads as a hexadecimal character code.
    /// </summary>
    private static Regex _codeCheckRegex = new Regex(StringTable.kjf(1874176391),
    RegexOptions.Compiled);

    /// <summary>
    /// Float values go through plain ToString, so they follow the current culture, unlike
    /// ToXElement, which uses Cultures.Numbers.
    /// </summary>
    public override string ToString()
    {
        return StringTable.kjf(1874176421) + Position.X.ToString() + StringTable.kjf(1874120500) + Position.Y.ToString() + StringTable.kjf(1874120500) + Rotation.ToString() + StringTable.kjf(1874120500) + Size.ToString() + StringTable.kjf(1874120500) + ((int)Anchor).ToString() + StringTable.kjf(1874120500) + Text;
    }
    /// <summary>
    /// Moves Position and every outline point by the same vector. Rotation, Size and Path are not
    /// changed.
    /// </summary>
    public override void WriteElement(Vector2 _trans)
    {
        Position += _trans;

        if (Outline == null)
            return;

        foreach (List<Vector2> _section in Outline.Contours)
            for (int i = 0; i < _section.Count; i++)
                _section[i] += _trans;
    }
    /// <summary>
    /// Scales about the origin. For example, a scale of 2 turns Position (3,4) with Size 10 into
    /// (6,8) with Size 20. Advance, Shear and Slant are ratios and stay as they are.
    /// </summary>
    public override void WriteNumber(double _scale)
    {
        Position *= _scale;
        Size *= (float)_scale;

        if (Outline == null)
            return;

        foreach (List<Vector2> _section in Outline.Contours)
            for (int i = 0; i < _section.Count; i++)
                _section[i] *= _scale;

    }
    /// <summary>
    /// Turns Position and the outline points about _center and adds the same angle to Rotation, so
    /// the text keeps its orientation relative to the moved anchor.
    /// </summary>
    public override void RotateAround(double _angle, Vector2 _center)
    {
        Position = Position.RotatedAround(_angle, _center);
        Rotation += (float)_angle;

        if (Outline == null)
            return;

        foreach (List<Vector2> _section in Outline.Contours)
            for (int i = 0; i < _section.Count; i++)
                _section[i] = _section[i].RotatedAround(_angle, _center);
    }

    public override void Tessellate(ref List<Vector2> _crv, ref List<int> _flg, BoundingBox _bounds)
    {
    }

    /// <summary>
    /// Rough bounds without a font. The width defaults to 0.6·Size per character; for Size 10 and
    /// three characters that is 18. The offset starts as (-18,-1). Left sets X to 0, Center halves
    /// it to -9, and Right keeps -18. The offset and the extent (18,10) are both rotated, and the
    /// box is then expanded by Position+offset and by the diagonal corner Position+offset+extent.
    /// </summary>
    public override void InitializeContext(BoundingBox _box)
    {
        double _width = Width != 0f ? Width : Size * Text.Length * 0.6;
        Vector2 _offset = new Vector2(-_width, -Size * 0.1);

        if (Anchor == TextAlign.Left)
            _offset.X = 0d;
        else if (Anchor == TextAlign.Center)
            _offset.X *= 0.5;

        _offset.Rotate((double)Rotation);
        Vector2 _extent = new Vector2(_width, (double)Size);
        _extent.Rotate((double)Rotation);

        _box.Expand(Position + _offset);
        _box.Expand(Position + _offset + _extent);
    }

    public override bool IsValid()
    {
        return false;
    }

    /// <summary>
    /// Field layout read here: 1–2 position, 3 rotation, 4 size, 5 anchor, 6 row, 7 column, 9
    /// locked, 10 hidden. Extended lines add 11 closed, 12 advance, 13 shear, 14 slant, 16 code
    /// count, and the codes themselves from 17 on.
    /// </summary>
    public static Glyph FromFields(string[] _fields, string _line, string _label, bool _extended)
    {
        // The text starts just after the first occurrence of the marker. If the marker is missing,
        // IndexOf gives -1, so the text starts at index 0 and covers the whole line.
        int _start = _line.IndexOf(StringTable.kjf(1874077284)) + 1;
        // Any nonzero value gives Center, so this path never yields Right.
        TextAlign _anchor = int.Parse(_fields[5]) != 0 ? TextAlign.Center : TextAlign.Left;
        bool _usesCodes = false;
        bool _isClosed = false;
        List<int> _codes = new List<int>();
        float _advance = 1f;
        float _shear = 0f;
        float _slant = 0f;
        string _text;

        if (_extended)
        {
            _isClosed = Convert.ToBoolean(int.Parse(_fields[11]));
            _advance = float.Parse(_fields[12], Cultures.Numbers);
            _shear = float.Parse(_fields[13], Cultures.Numbers);
            _slant = float.Parse(_fields[14], Cultures.Numbers);
            int _count = int.Parse(_fields[16]);
            _usesCodes = true;
            int _first = 17;
            // Extended text only has its escapes resolved. The tag and character clean-up done by
            // Normalize is skipped.
            _text = ResolveEscapes(_line.Substring(_start), StringTable.kjf(1874176975));

            // With a count of 3, codes are read from fields 17, 18 and 19. Fields past the end of
            // the array throw.
            for (int i = _first; i < _count + _first; i++)
                _codes.Add(int.Parse(_fields[i]));
        }
        else
        {
            // Here UsesCodes stays false, and the codes list is empty but not null.
            _text = Normalize(_line.Substring(_start), StringTable.kjf(1874176345));
        }

        // Convert.ToBoolean on an int returns true for any nonzero value.
        return new Glyph(new Vector2(double.Parse(_fields[1], Cultures.Numbers), double.Parse(_fields[2], Cultures.Numbers)), float.Parse(_fields[3], Cultures.Numbers), float.Parse(_fields[4], Cultures.Numbers), _anchor, int.Parse(_fields[6]), _text, int.Parse(_fields[7]), _label, Convert.ToBoolean(int.Parse(_fields[9])), Convert.ToBoolean(int.Parse(_fields[10])), _usesCodes, _isClosed, _advance, _shear, _slant, _codes);
    }

    /// <summary>
    /// The precision is turned into a format string for the position and outline points. Optional
    /// attributes evaluate to null, and XElement skips null content, so shear, slant, advance,
    /// codes and column appear only when they differ from their defaults or are asked for.
    /// </summary>
    public override XElement ToXElement(bool _withColumn, int _precision = 5)
    {
        string _format = IndentString(_precision);

        XElement _element = new XElement(StringTable.kjf(1874177689),
            new XAttribute(StringTable.kjf(1874185174), Position.Format(_format)),
            new XAttribute(StringTable.kjf(1874176336), Rotation.ToString(Cultures.Numbers)),
            new XAttribute(StringTable.kjf(1874176326), Size.ToString(Cultures.Numbers)),
            new XAttribute(StringTable.kjf(1874176378), ((int)Anchor).ToString()),
            new XAttribute(StringTable.kjf(1874176362), (Anchor == TextAlign.Center).ToString()),
            new XAttribute(StringTable.kjf(1874176286), Label != null ? DrawingIo.ReplaceRegex(Label, StringTable.kjf(1874104204)) : string.Empty),
            new XAttribute(StringTable.kjf(1874176271), IsLocked.ToString()),
            new XAttribute(StringTable.kjf(1874176260), IsHidden.ToString()),
            new XAttribute(StringTable.kjf(1874176311), IsSolid.ToString()),
            new XAttribute(StringTable.kjf(1874176985), Row.ToString()),
            Shear != 0f ? new XAttribute(StringTable.kjf(1874176295), Shear.ToString(Cultures.Numbers)) : null,
            Slant != 0f ? new XAttribute(StringTable.kjf(1874176219), Slant.ToString(Cultures.Numbers)) : null,
            Advance != 1f ? new XAttribute(StringTable.kjf(1874176207), Advance.ToString(Cultures.Numbers)) : null,
            UsesCodes ? new XAttribute(StringTable.kjf(1874176193), string.Join(StringTable.kjf(1874082313), Codes)) : null,
            _withColumn ? new XAttribute(StringTable.kjf(1874170387), Column.ToString()) : null,
            new XAttribute(StringTable.kjf(1874173360), DrawingIo.ReplaceRegex(Text, StringTable.kjf(1874120500))));

        // Each outline contour becomes one child element holding its joined points. The origin is
        // written on the wrapper element.
        if (Outline != null)
        {
            XElement _outline = new XElement(StringTable.kjf(1874176244), new XAttribute(StringTable.kjf(1874176229), Outline.Origin));

            for (int i = 0; i < Outline.Contours.Count; i++)
                _outline.Add(new XElement(StringTable.kjf(1874176147), new XAttribute(StringTable.kjf(1874089190), JoinItems(Outline.Contours[i], _precision))));

            _element.Add(_outline);
        }

        return _element;
    }

    /// <summary>
    /// Rebuilds a glyph from an element in the ToXElement layout. Position, rotation, size and text
    /// are required, because their Value is read directly. Every other attribute is optional and
    /// left at its constructor default when absent.
    /// </summary>
    internal static Glyph FromXml(XElement _element, int _column)
    {
        // The anchor prefers the integer attribute, then the boolean center flag, then Left. The
        // integer is cast without a range check.
        TextAlign _anchor = TextAlign.Left;

        if (_element.Attribute(StringTable.kjf(1874176378)) != null)
            _anchor = (TextAlign)int.Parse(_element.Attribute(StringTable.kjf(1874176378)).Value);
        else if (_element.Attribute(StringTable.kjf(1874176362)) != null)
            _anchor = bool.Parse(_element.Attribute(StringTable.kjf(1874176362)).Value) ? TextAlign.Center : TextAlign.Left;

        int _row = 0;
        // If the row cannot be parsed, int.TryParse writes 0, so the row stays 0.
        if (_element.Attribute(StringTable.kjf(1874176985)) != null)
            int.TryParse(_element.Attribute(StringTable.kjf(1874176985)).Value, out _row);

        Glyph _glyph = new Glyph(Vector2.Parse(_element.Attribute(StringTable.kjf(1874185174)).Value), float.Parse(_element.Attribute(StringTable.kjf(1874176336)).Value, Cultures.Numbers), float.Parse(_element.Attribute(StringTable.kjf(1874176326)).Value, Cultures.Numbers), _anchor, _row, _element.Attribute(StringTable.kjf(1874173360)).Value, _column, _element.Attribute(StringTable.kjf(1874176286)) != null ? _element.Attribute(StringTable.kjf(1874176286)).Value : string.Empty, false, false, false, false, 1f, 0f, 0f, null);

        // TryParse writes straight into the fields. A value that cannot be parsed sets the field
        // to false or 0; for Advance that means 0, not the default of 1.
        XAttribute _attribute = _element.Attribute(StringTable.kjf(1874176271));
        if (_attribute != null)
            bool.TryParse(_attribute.Value, out _glyph.IsLocked);

        _attribute = _element.Attribute(StringTable.kjf(1874176260));
        if (_attribute != null)
            bool.TryParse(_attribute.Value, out _glyph.IsHidden);

        _attribute = _element.Attribute(StringTable.kjf(1874176311));
        if (_attribute != null)
            bool.TryParse(_attribute.Value, out _glyph.IsSolid);

        _attribute = _element.Attribute(StringTable.kjf(1874176193));
        if (_attribute != null)
        {
            _glyph.UsesCodes = true;
            _glyph.Codes = new List<int>();
            // Codes are split on commas, and empty entries are dropped. Any entry that is not an
            // integer makes int.Parse throw.
            string[] _parts = _attribute.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < _parts.Length; i++)
                _glyph.Codes.Add(int.Parse(_parts[i]));
        }

        _attribute = _element.Attribute(StringTable.kjf(1874176295));
        if (_attribute != null)
            float.TryParse(_attribute.Value, NumberStyles.Any, Cultures.Numbers, out _glyph.Shear);

        _attribute = _element.Attribute(StringTable.kjf(1874176219));
        if (_attribute != null)
            float.TryParse(_attribute.Value, NumberStyles.Any, Cultures.Numbers, out _glyph.Slant);

        _attribute = _element.Attribute(StringTable.kjf(1874176207));
        if (_attribute != null)
            float.TryParse(_attribute.Value, NumberStyles.Any, Cultures.Numbers, out _glyph.Advance);

        XElement _outline = _element.Element(StringTable.kjf(1874176244));
        if (_outline != null)
        {
            int _origin = int.Parse(_outline.Attribute(StringTable.kjf(1874176229)).Value);
            List<List<Vector2>> _contours = new List<List<Vector2>>();

            foreach (XElement _contour in _outline.Elements(StringTable.kjf(1874176147)))
            {
                // Each comma-separated entry is handed whole to Vector2.Parse. The ContourSet
                // constructor then copies the lists.
                string[] _points = _contour.Attribute(StringTable.kjf(1874089190)).Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                _contours.Add(_points.Select(p => Vector2.Parse(p)).ToList());
            }

            _glyph.Outline = new ContourSet(_contours, _origin);
        }

        return _glyph;
    }

    /// <summary>
    /// Removes only the first opener-plus-tag run, from the opener up to and including the next
    /// terminator. For example, with the opener at index 2 and the terminator at index 7, the
    /// result is characters 0–1 followed by everything from index 8. Without a terminator after it,
    /// the text is returned unchanged.
    /// </summary>
    private static string RemoveTag(string _text, string _tag)
    {
        int _index = _text.IndexOf(StringTable.kjf(1874120385) + _tag);

        if (_index >= 0)
        {
            if (_text.IndexOf(StringTable.kjf(1874072389), _index) >= 0)
                return _text.Substring(0, _index) + _text.Substring(_text.IndexOf(StringTable.kjf(1874072389), _index) + 1);
        }

        return _text;
    }

    /// <summary>
    /// Acts only if the text contains the opener followed by the marker. Every bare marker is
    /// replaced first, and then each regex match becomes the single character whose hex code is in
    /// the named group; for example "41" becomes 'A'.
    /// </summary>
    public static string ResolveEscapes(string _text, string _marker)
    {
        if (_text.Contains(StringTable.kjf(1874120385) + _marker))
        {
            _text = _text.Replace(_marker, StringTable.kjf(1874088736));
            return _codeCheckRegex.Replace(_text, m => ((char)int.Parse(m.Groups[StringTable.kjf(1874118549)].Value, NumberStyles.HexNumber)).ToString());
        }

        return _text;
    }

    /// <summary>
    /// The order matters. Literal replacements and removals run first, then each tag is removed
    /// once (only its first occurrence), and escapes are resolved last so that characters they
    /// produce are not caught by the earlier steps.
    /// </summary>
    public static string Normalize(string _text, string _marker)
    {
        _text = _text.Replace(StringTable.kjf(1874176132), StringTable.kjf(1874176186));
        _text = _text.Replace(StringTable.kjf(1874176178), StringTable.kjf(1874176166));
        _text = _text.Replace(StringTable.kjf(1874176094), string.Empty).Replace(StringTable.kjf(1874176086), string.Empty);
        _text = _text.Replace(StringTable.kjf(1874176078), string.Empty);
        _text = _text.Replace(StringTable.kjf(1874176070), string.Empty);
        _text = _text.Replace(StringTable.kjf(1874176126), string.Empty);
        _text = _text.Replace(StringTable.kjf(1874176115), StringTable.kjf(1874176101));
        _text = RemoveTag(_text, StringTable.kjf(1874090714));
        _text = RemoveTag(_text, StringTable.kjf(1874176028));
        _text = RemoveTag(_text, StringTable.kjf(1874176020));
        _text = RemoveTag(_text, StringTable.kjf(1874176012));
        _text = RemoveTag(_text, StringTable.kjf(1874176004));
        _text = RemoveTag(_text, StringTable.kjf(1874185174));
        _text = RemoveTag(_text, StringTable.kjf(1874176060));
        _text = RemoveTag(_text, StringTable.kjf(1874126839));
        _text = ResolveEscapes(_text, _marker);
        return _text;
    }

    /// <summary>
    /// Returns null when there is no text or no font; otherwise it returns bounds in drawing
    /// coordinates. The font must be a FreeTypeGlyphSource or the cast throws. Glyphs are drawn at
    /// 1.15 times Size; for Size 10 the scale is 11.5. _rotate chooses whether Rotation is
    /// included, and _filled starts each character's box from the font's record box.
    /// </summary>
    public BoundingBox BuildGeometry(IStreamReader _font, bool _rotate, bool _filled, bool _fallback)
    {
        if (string.IsNullOrEmpty(Text) || _font == null)
            return null;

        BoundingBox _bounds = new BoundingBox();

        float _thisSize = Size * 1.15f;
        double _addX = 0;
        double _addY = 0;

        Matrix4x4 _localMatrix = (_rotate ? Matrix4x4.CreateRotationZ(Rotation) * Matrix4x4.CreateScale(_thisSize, _thisSize, _thisSize) : Matrix4x4.CreateScale(_thisSize, _thisSize, _thisSize));

        FreeTypeGlyphSource _face = (FreeTypeGlyphSource)_font;

        List<uint> _chars;

        if (!UsesCodes)
        {
            // Characters go through GetGlyphIndex, which may switch the face's charmap when
            // _fallback is set. Stored codes are used as they are.
            _chars = Text.Select(l => GetGlyphIndex(_face, l, _fallback)).ToList();
        }
        else
        {
            _chars = this.Codes.Select(i => (uint)i).ToList();
        }

        // For Center or Right, the advances of all characters are summed through the rotated and
        // scaled matrix, and the matrix is shifted back by half or all of that length before any
        // glyph is placed.
        if (Anchor != TextAlign.Left)
        {
            Vector2 _size = new Vector2(0, 0);

            for (int i = 0; i < _chars.Count; i++)
            {
                _size += _localMatrix.TransformPoint(new Vector32(Advance * _font.ReadDoubleAt(_chars[i]), Shear * _font.ReadDoubleAt(_chars[i]), 0)).XY;
            }

            if (Anchor == TextAlign.Center)
                _localMatrix *= Matrix4x4.CreateTranslation(-_size.X / 2, -_size.Y / 2, 0);
            else if (Anchor == TextAlign.Right)
                _localMatrix *= Matrix4x4.CreateTranslation(-_size.X, -_size.Y, 0);
        }

        foreach (uint _char in _chars)
        {
            // The previous character's advance is multiplied into the matrix, so offsets build up
            // along the string. The first character gets a translation of zero.
            _localMatrix = Matrix4x4.CreateTranslation(_addX, _addY, 0) * _localMatrix;
            _addX = Advance * _font.ReadDoubleAt(_char);
            _addY = Shear * _font.ReadDoubleAt(_char);
            List<List<Vector2>> _pts2 = _font.ReadNestedRows(_char);

            bool _skipPullBorder = false;
            for (int d = 0; d < _pts2.Count; d++)
            {
                for (int k = 0; k < _pts2[d].Count; k++)
                {

                    // Applies Advance, Slant and Shear in glyph space. For example, with Advance
                    // 1.5, Slant 0.2 and Shear 0.1, the point (2,3) becomes x = 3+0.6 = 3.6 and y
                    // = 3+0.3 = 3.3.
                    _pts2[d][k] = new Vector2(_pts2[d][k].X * Advance + _pts2[d][k].Y * Slant, _pts2[d][k].Y + _pts2[d][k].X * Advance * Shear);
                    _skipPullBorder = true;
                }
            }

            // A character with no outline points, such as a space, would give an empty box when
            // not filled. Adding the record's Min point keeps its position in the bounds.
            BoundingBox _finalPoly = _filled ? _font.ReadRecordAt(_char) : new BoundingBox();
            if (!_skipPullBorder && !_filled)
                _finalPoly.Expand(_font.ReadRecordAt(_char).Min);

            for (int d = 0; d < _pts2.Count; d++)
                for (int k = 0; k < _pts2[d].Count; k++)
                    _finalPoly.Expand(_pts2[d][k]);

            // Adds this character's box to the running bounds as four transformed corners offset
            // by Position.
            AddTransformedBounds(_localMatrix, _finalPoly, _bounds);
        }

        return _bounds;
    }

    /// <summary>
    /// Sorts the text against a boundary. It returns this glyph unchanged with its Outline cleared
    /// when it is wholly inside or has no text or face, and an empty list when it is wholly
    /// outside. Otherwise it returns new pieces, and along the way it moves this glyph's Position
    /// and sets its Anchor to Left.
    /// </summary>
    public List<Glyph> Split(IStreamReader _font, List<List<Vector2>> _boundary, int _type, int _mode)
    {
        FreeTypeGlyphSource _face = (FreeTypeGlyphSource)_font;

        if (string.IsNullOrEmpty(Text) || _face == null)
        {
            Outline = null;
            return new List<Glyph>() { this };
        }

        if (context == null)
        {
            // Bounds are computed once here with rotation on, fill off and no charmap fallback,
            // and kept as the context for later calls.
            BoundingBox _box = BuildGeometry(_font, true, false, false);
            SetContext(_box);
        }

        List<Vector2> _symbolCrv = context.Corners();
        // The first corner is repeated so the corner list forms a closed polygon for the test.
        _symbolCrv.Add(_symbolCrv[0]);

        int _index = Geometry2D.ClassifyContainment(_symbolCrv, _boundary, _type);

        if (_index == 1)
        {
            Outline = null;
            return new List<Glyph>() { this };
        }

        if (_index == -1)
            return new List<Glyph>();

        List<Glyph> _pieces = new List<Glyph>();

        float _thisSize = Size * 1.15f;
        Vector2 _offset = new Vector2(0, 0);
        Matrix4x4 _localMatrix = Matrix4x4.CreateRotationZ(Rotation) * Matrix4x4.CreateScale(_thisSize, _thisSize, _thisSize);
        Matrix4x4 _baseMatrix = Matrix4x4.CreateRotationZ(Rotation) * Matrix4x4.CreateScale(_thisSize, _thisSize, _thisSize);
        bool _startNew = false;

        // Uses LookupCharIndex directly, without the charmap fallback that BuildGeometry can use.
        List<uint> _chars = UsesCodes ? Codes.Select(i => (uint)i).ToList() : Text.Select(c => _face.LookupCharIndex(c)).ToList();

        // Folds a Center or Right anchor into Position so that each piece can be placed
        // left-aligned at Position plus its running offset.
        if (Anchor != TextAlign.Left)
        {
            Vector2 _size = new Vector2(0, 0);

            foreach (uint _char in _chars)
                _size += _baseMatrix.TransformPoint(new Vector32(Advance * _font.ReadDoubleAt(_char), Shear * _font.ReadDoubleAt(_char), 0)).XY;

            if (Anchor == TextAlign.Center)
            {
                Position -= _size / 2d;
                Anchor = TextAlign.Left;
            }
            else if (Anchor == TextAlign.Right)
            {
                Position -= _size;
                Anchor = TextAlign.Left;
            }
        }

        double _addX = 0;
        double _addY = 0;

        for (int i = 0; i < _chars.Count; i++)
        {
            _localMatrix = Matrix4x4.CreateTranslation(_addX, _addY, 0) * _localMatrix;
            _addX = Advance * _font.ReadDoubleAt(_chars[i]);
            _addY = Shear * _font.ReadDoubleAt(_chars[i]);
            List<List<Vector2>> _pts2 = _font.ReadNestedRows(_chars[i]);

            for (int d = 0; d < _pts2.Count; d++)
            {
                for (int k = 0; k < _pts2[d].Count; k++)
                {
                    _pts2[d][k] = new Vector2(_pts2[d][k].X * Advance + _pts2[d][k].Y * Slant, _pts2[d][k].Y + _pts2[d][k].X * Advance * Shear);
                    // Points end up in drawing coordinates, comparable with _boundary.
                    _pts2[d][k] = Position + _localMatrix.TransformPoint(new Vector32(_pts2[d][k].X, _pts2[d][k].Y, 0)).XY;
                }
            }

            bool _crosses = false;
            bool _outside = false;
            bool _inside = false;

            foreach (List<Vector2> _contour in _pts2)
            {
                int _state = Geometry2D.ClassifyContainment(_contour, _boundary, _type);

                if (_state == -1)
                    _outside = true;
                else if (_state == 1)
                    _inside = true;

                // A character crosses if any contour straddles the boundary, or if some contours
                // are inside and others are outside.
                if (_state == 0 || _inside & _outside)
                {
                    _crosses = true;
                    break;
                }
            }

            // Characters wholly outside produce no piece, but the offset still advances so later
            // pieces keep their positions, and the next inside character starts a fresh piece.
            if (!_crosses & _outside && !_inside)
            {
                _startNew = true;
                _offset += _baseMatrix.TransformPoint(new Vector32(_addX, _addY, 0)).XY;
                _startNew = true;
            }
            else if (!_crosses)
            {
                // Consecutive inside characters are appended to one piece. A new piece starts at
                // the beginning, or right after a crossing or outside character.
                if (_startNew || _pieces.Count <= 0)
                {
                    Glyph _piece = new Glyph(Position + _offset, Rotation, Size, Anchor, Row, string.Empty, Column, Label, IsLocked, IsHidden, UsesCodes, IsClosed, Advance, Shear, Slant, new List<int>());
                    _piece.IsSolid = IsSolid;
                    _pieces.Add(_piece);
                }

                _startNew = false;
                _pieces[_pieces.Count - 1].Text = _pieces[_pieces.Count - 1].Text + Text[i].ToString();

                // Codes are copied only when the source glyph has them. The chars list then holds
                // those same codes.
                if (Codes != null && Codes.Count > 0)
                    _pieces[_pieces.Count - 1].Codes.Add((int)_chars[i]);

                // Inside runs are drawn as ordinary text, so they carry no outline.
                _pieces[_pieces.Count - 1].Outline = null;
                _offset += _baseMatrix.TransformPoint(new Vector32(_addX, _addY, 0)).XY;
            }
            else
            {
                _startNew = true;
                Glyph _piece = new Glyph(Position + _offset, Rotation, Size, Anchor, Row, string.Empty, Column, Label, IsLocked, IsHidden, UsesCodes, IsClosed, Advance, Shear, Slant, new List<int>());
                _piece.IsSolid = IsSolid;
                _pieces.Add(_piece);
                _pieces[_pieces.Count - 1].Text = _pieces[_pieces.Count - 1].Text + Text[i].ToString();

                if (Codes != null && Codes.Count > 0)
                    _pieces[_pieces.Count - 1].Codes.Add((int)_chars[i]);

                PolygonSet _glyphShape = new PolygonSet(_pts2);
                PolygonSet _boundaryShape = new PolygonSet(_boundary);
                // Clips the character's drawing-space contours to the boundary, using the same
                // containment type and the caller's mode.
                List<List<Vector2>> _clipped = _boundaryShape.Intersect(_glyphShape, _type, false, _mode).ToNestedPoints();
                Matrix4x4 _inverse = Matrix4x4.Invert(_localMatrix);

                for (int d = 0; d < _clipped.Count; d++)
                {
                    for (int k = 0; k < _clipped[d].Count; k++)
                    {
                        // Subtracting Position and applying the inverse of the accumulated matrix
                        // undoes rotation, scale and the summed advances. What remains is the
                        // Advance/Slant/Shear map applied earlier.
                        _clipped[d][k] = _inverse.TransformPoint(new Vector32(_clipped[d][k].X - Position.X, _clipped[d][k].Y - Position.Y, 0)).XY;
                        // Solves x' = A·x + S·y, y' = y + A·H·x. For A 1.5, S 0.2 and H 0.1, the
                        // point (3.6,3.3) gives det 1.47, x = (3.6−0.66)/1.47 = 2 and y = 3.3−0.3
                        // = 3.
                        double _det = Advance - Advance * Shear * Slant;
                        double _x = (_clipped[d][k].X - _clipped[d][k].Y * Slant) / _det;
                        double _y = _clipped[d][k].Y - _x * Advance * Shear;
                        _clipped[d][k] = new Vector2(_x, _y);
                    }
                }

                // FormatPoints already returns an MD5 digest, and that digest is hashed again here
                // to make the key. An empty clip gets a fixed key from the string table.
                string _key = _clipped.Count > 0 ? Hashing.ComputeMd5Base64(FormatPoints(_clipped)) : StringTable.kjf(1874176052);
                _piece.Path = new PathData(_clipped, _key);
                // The ContourSet constructor copies the outline's contour lists, so pieces do not
                // share list instances with this glyph.
                _piece.Outline = Outline != null ? new ContourSet(Outline.Contours, Outline.Origin) : null;
                _offset += _baseMatrix.TransformPoint(new Vector32(_addX, _addY, 0)).XY;
            }
        }

        return _pieces;
    }

    /// <summary>
    /// Writes each point as X, separator, Y, terminator in a fixed format under the invariant
    /// culture, and closes each contour with its own marker. The result is an MD5 Base64 digest, so
    /// the same points give the same key on any machine culture.
    /// </summary>
    public static string FormatPoints(List<List<Vector2>> _points)
    {
        StringBuilder _builder = new StringBuilder();

        foreach (List<Vector2> _section in _points)
        {
            foreach (Vector2 _point in _section)
            {
                _builder.Append(_point.X.ToString(StringTable.kjf(1874176038), CultureInfo.InvariantCulture));
                _builder.Append(StringTable.kjf(1874082313));
                _builder.Append(_point.Y.ToString(StringTable.kjf(1874176038), CultureInfo.InvariantCulture));
                _builder.Append(StringTable.kjf(1874072389));
            }

            _builder.Append(StringTable.kjf(1874170715));
        }

        return Hashing.ComputeMd5Base64(_builder.ToString());
    }

    /// <summary>
    /// When fallback is enabled and the current charmap lacks the character, every charmap is
    /// tried. The one that matches stays active on the face. If none matches, the charmap active
    /// before is selected again and AllowFallback is set so later lookups skip the scan.
    /// </summary>
    private uint GetGlyphIndex(FreeTypeGlyphSource _font, char _char, bool _fallback)
    {
        // FreeType reports a missing glyph as index 0, which is the condition the fallback scan
        // tests for.
        uint _index = _font.LookupCharIndex(_char);

        if (!_fallback)
            return _index;

        if (_index == 0u && !_font.AllowFallback)
        {
            int _selected = _font.GetCharmapIndex();
            for (int i = 0; i < _font.GetCharmapCount(); i++)
            {
                try
                {
                    _font.SelectCharmap(i);
                }
                catch (Exception)
                {
                }

                _index = _font.LookupCharIndex(_char);

                if (_index != 0u)
                    break;
            }

            if (_index == 0u)
            {
                // A negative index means no charmap was active before, so there is none to
                // restore.
                if (_selected >= 0)
                    _font.SelectCharmap(_selected);
                _font.AllowFallback = true;
            }
        }

        return _index;
    }

    /// <summary>
    /// Transforms all four corners because rotation can make any corner the extreme one. Position
    /// is added after the matrix, matching how Split places points.
    /// </summary>
    private void AddTransformedBounds(Matrix4x4 _matrix, BoundingBox _local, BoundingBox _target)
    {
        Vector32 _corner = _matrix.TransformPoint(new Vector32(_local.Min.X, _local.Min.Y, 0));
        _target.Expand(_corner.X + Position.X, _corner.Y + Position.Y);
        _corner = _matrix.TransformPoint(new Vector32(_local.Max.X, _local.Max.Y, 0));
        _target.Expand(_corner.X + Position.X, _corner.Y + Position.Y);
        _corner = _matrix.TransformPoint(new Vector32(_local.Min.X, _local.Max.Y, 0));
        _target.Expand(_corner.X + Position.X, _corner.Y + Position.Y);
        _corner = _matrix.TransformPoint(new Vector32(_local.Max.X, _local.Min.Y, 0));
        _target.Expand(_corner.X + Position.X, _corner.Y + Position.Y);
    }

    /// <summary>
    /// ToXElement writes these integer values, and FromXml casts them back.
    /// </summary>
    public enum TextAlign
    {
        Left = -1,
        Center = 0,
        Right = 1
    }

    /// <summary>
    /// The constructor copies each inner list. Later edits to the list that was passed in do not
    /// show up here, though the points themselves are not copied individually.
    /// </summary>
    public sealed class ContourSet
    {
        public List<List<Vector2>> Contours;
        public int Origin;

        public ContourSet(List<List<Vector2>> _contours, int _origin)
        {
            this.Contours = new List<List<Vector2>>();
            foreach (List<Vector2> _section in _contours)
                this.Contours.Add(new List<Vector2>(_section));
            this.Origin = _origin;
        }
    }

    /// <summary>
    /// Keeps the given list itself, without copying it.
    /// </summary>
    public sealed class PathData
    {
        public List<List<Vector2>> Points;
        public string Data;

        public PathData(List<List<Vector2>> _points, string _data)
        {
            this.Points = _points;
            this.Data = _data;
        }
    }
}
