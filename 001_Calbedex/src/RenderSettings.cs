/*
 * Holds a rectangle, spacing, offsets, visibility, scale, title, caption, alignment and a lock
 * flag. These are either set by callers or read from the attributes of one child element in an XML
 * string. Parsing is layered by a format version attribute. Version 2 sets the rectangle, spacing,
 * offset X, caption and title, and resets later fields to defaults. Version 3 adds offset Y,
 * visibility, scale and alignment, and version 4 adds the lock flag. A shared placeholder string
 * stands for "no value" in numbers, booleans, title and caption.
 */
using System.Globalization;
using System.Xml.Linq;

internal sealed class RenderSettings
{
    private double _left;
    private double _top;
    private double _right;
    private double _bottom;
    private double _spacingX;
    private double _spacingY;
    private double _offsetX;
    private double _offsetY;
    private bool _isVisible;
    private double _scale;
    private string _title;
    private string _caption;
    private AlignmentMode _alignment;
    private bool _locked;

    /// <summary>
    /// Every numeric field stays 0, and visibility and lock stay false.
    /// </summary>
    public RenderSettings(string title, string caption)
    {
        SetTitle(title);
        SetCaption(caption);
        SetLocked(false);
    }

    /// <summary>
    /// result is true when nothing usable was read: empty input, a missing element or a null title
    /// after parsing.
    /// </summary>
    public RenderSettings(string stream, out bool result)
    {
        // On the early returns every field keeps its type default and the title stays null.
        if (stream == string.Empty) {
            result = true;
            return;
        }
        // XElement.Parse throws on malformed XML, and only the first child with the resolved name
        // is read.
        var mainElement = XElement.Parse(stream).Element(StringResolver.Resolve(539554444));
        if (mainElement == null)
        {
            result = true;
            return;
        }

        // The version attribute is required: if it is absent, .Value throws
        // NullReferenceException, and non-numeric text throws FormatException. Versions below 2
        // set nothing, so result becomes true.
        var fileFormatVersion = int.Parse(mainElement.Attribute(StringResolver.Resolve(539554555)).Value);
        if (fileFormatVersion >= 2)
        {
            SetLeft(ParseDouble(mainElement.Attribute(StringResolver.Resolve(539554538))?.Value));
            SetTop(ParseDouble(mainElement.Attribute(StringResolver.Resolve(539554528))?.Value));
            SetRight(ParseDouble(mainElement.Attribute(StringResolver.Resolve(539554517))?.Value));
            SetBottom(ParseDouble(mainElement.Attribute(StringResolver.Resolve(539554504))?.Value));
            SetSpacingX(ParseDouble(mainElement.Attribute(StringResolver.Resolve(539554363))?.Value));
            SetOffsetX(ParseDouble(mainElement.Attribute(StringResolver.Resolve(539554351))?.Value));
            SetSpacingY(ParseDouble(mainElement.Attribute(StringResolver.Resolve(539554337))?.Value));
            SetCaption(mainElement.Attribute(StringResolver.Resolve(539554323))?.Value);
            SetTitle(mainElement.Attribute(StringResolver.Resolve(539554426))?.Value);
            // Defaults for fields a version 2 element does not carry; offset Y defaults to 1
            // rather than 0.
            SetOffsetY(1d);
            SetIsVisible(false);
            SetScale(0d);
            SetAlignment(default(AlignmentMode));
            SetLocked(false);
        }
        if(fileFormatVersion >= 3)
        {
            SetOffsetY(ParseDouble(mainElement.Attribute(StringResolver.Resolve(539553488))?.Value));
            SetIsVisible(ParseBool(mainElement.Attribute(StringResolver.Resolve(539554399))?.Value));
            SetScale(ParseDouble(mainElement.Attribute(StringResolver.Resolve(539554382))?.Value));
            // A missing or placeholder alignment parses as 0, the enum's default value.
            SetAlignment((AlignmentMode) ParseOptionalInt(mainElement.Attribute(StringResolver.Resolve(539554239))?.Value));
        }
        if (fileFormatVersion >= 4)
        {
            SetLocked(ParseBool(mainElement.Attribute(StringResolver.Resolve(539554223))?.Value));
        }
        // Placeholder text becomes null, so a title equal to the placeholder makes result true.
        if (GetCaption() == StringResolver.Resolve(539581889)) SetCaption(null);
        if (GetTitle() == StringResolver.Resolve(539581889)) SetTitle(null);
        result = GetTitle() == null;
    }

    public double GetLeft() => _left;

    public void SetLeft(double value) => _left = value;

    public double GetTop() => _top;

    public void SetTop(double value) => _top = value;

    public double GetRight() => _right;

    public void SetRight(double value) => _right = value;

    public double GetBottom() => _bottom;

    public void SetBottom(double value) => _bottom = value;

    public double GetSpacingX() => _spacingX;

    public void SetSpacingX(double value) => _spacingX = value;

    public double GetSpacingY() => _spacingY;

    public void SetSpacingY(double value) => _spacingY = value;

    public double GetOffsetX() => _offsetX;

    public void SetOffsetX(double value) => _offsetX = value;

    public double GetOffsetY() => _offsetY;

    public void SetOffsetY(double value) => _offsetY = value;

    public bool GetIsVisible() => _isVisible;

    public void SetIsVisible(bool value) => _isVisible = value;

    public double GetScale() => _scale;

    public void SetScale(double value) => _scale = value;

    public string GetTitle() => _title;

    public void SetTitle(string value) => _title = value;

    public string GetCaption() => _caption;

    public void SetCaption(string value) => _caption = value;

    public AlignmentMode GetAlignment() => _alignment;

    public void SetAlignment(AlignmentMode value) => _alignment = value;

    public bool IsLocked() => _locked;

    public void SetLocked(bool value) => _locked = value;

    public Point2D GetLeftTop() => new Point2D(GetLeft(), GetTop());

    public Point2D GetRightBottom() => new Point2D(GetRight(), GetBottom());

    public Point2D GetOffset() => new Point2D(GetOffsetX(), GetSpacingY());

    /// <summary>
    /// A non-null caption alone is enough. Otherwise right, bottom and left must all be nonzero,
    /// and top is not checked. For example, a null caption with right 10, bottom 5 and left 0 gives
    /// false.
    /// </summary>
    public bool HasValues()
    {
        if (GetCaption() != null) return true;
        if (GetRight() == 0d) return false;
        if (GetBottom() == 0d) return false;
        return GetLeft() != 0d;
    }

    public bool HasTitle() => string.IsNullOrEmpty(GetTitle());

    private static int ParseOptionalInt(string value)
    {
        // Empty, null or placeholder text maps to 0; other non-integer text throws.
        if (string.IsNullOrEmpty(value) || value == StringResolver.Resolve(539581889)) return 0;
        return int.Parse(value);
    }

    private static double ParseDouble(string value)
    {
        if (string.IsNullOrEmpty(value) || value == StringResolver.Resolve(539581889)) return 0d;
        // The invariant culture makes "1.5" parse the same on every locale, while "1,5" throws
        // FormatException.
        return double.Parse(value, CultureInfo.InvariantCulture);
    }

    private static bool ParseBool(string value)
    {
        // bool.Parse accepts "true" or "false" in any case and throws on other text.
        if (string.IsNullOrEmpty(value) || value == StringResolver.Resolve(539581889)) return false;
        return bool.Parse(value);
    }
}
