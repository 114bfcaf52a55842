using System;
using System.Collections.Generic;
using System.Xml.Linq;

/// <summary>
/// Text label along a line for plans.
/// </summary>
internal sealed class TextLabel : ElementBase
{
    /// <summary>
    /// Text for the line.
    /// </summary>
    public string Text;

    /// <summary>
    /// Position of the text.
    /// </summary>
    public Vector2 Origin;

    /// <summary>
    /// Size of the text.
    /// </summary>
    public double FontSize;

    /// <summary>
    /// Alignment of the text.
    /// </summary>
    public Alignment TextAlignment;

    /// <summary>
    /// Start point of the line.
    /// </summary>
    public Vector32 StartPoint;

    /// <summary>
    /// End point of the line.
    /// </summary>
    public Vector32 EndPoint;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="text">Text.</param>
    /// <param name="textPosition">Position for the text.</param>
    /// <param name="fontSize">Size of the text.</param>
    /// <param name="alignment">Text alignment.</param>
    /// <param name="startPoint">Start point of the line.</param>
    /// <param name="endPoint">End point of the line.</param>
    /// <param name="color">Line color.</param>
    public TextLabel(string text, Vector2 textPosition, double fontSize, Alignment alignment, Vector32 startPoint, Vector32 endPoint, int color)
    {
        this.Text = text;
        this.Origin = textPosition;
        this.FontSize = fontSize;
        this.TextAlignment = alignment;
        this.StartPoint = startPoint;
        this.EndPoint = endPoint;
        // The color argument is stored in depth, not index, so ToXml's color attribute does not
        // carry it.
        this.depth = color;
    }

    /// <summary>
    /// Converts this line to string.
    /// </summary>
    /// <returns>This line as a string.</returns>
    public override string ToString()
    {
        // Fields are joined in the order ParseFields reads them back, except that the leading
        // prefix stands in for field 0, which ParseFields never reads.
        return ResourceStringLoader.LookupString(1372475764) +
            this.Text + ResourceStringLoader.LookupString(1372535064) +
            this.Origin.X.ToString(Cultures.Numbers) + ResourceStringLoader.LookupString(1372535064) +
            this.Origin.Y.ToString(Cultures.Numbers) + ResourceStringLoader.LookupString(1372535064) +
            this.FontSize.ToString(Cultures.Numbers) + ResourceStringLoader.LookupString(1372535064) +
            this.TextAlignment.ToString() + ResourceStringLoader.LookupString(1372535064) +
            this.StartPoint.X.ToString(Cultures.Numbers) + ResourceStringLoader.LookupString(1372572720) +
            this.StartPoint.Y.ToString(Cultures.Numbers) + ResourceStringLoader.LookupString(1372572720) +
            this.StartPoint.Z.ToString(Cultures.Numbers) + ResourceStringLoader.LookupString(1372535064) +
            this.EndPoint.X.ToString(Cultures.Numbers) + ResourceStringLoader.LookupString(1372572720) +
            this.EndPoint.Y.ToString(Cultures.Numbers) + ResourceStringLoader.LookupString(1372572720) +
            this.EndPoint.Z.ToString(Cultures.Numbers);
    }

    /// <summary>
    /// Represents the alignment.
    /// </summary>
    public enum Alignment
    {
        Left,
        Right,
        Center,
        Baseline
    }

    /// <inheritdoc/>
    public override void AddPoint(Vector2 moveBy)
    {
        // Only the XY part of the end points moves; Origin and the Z values stay put.
        this.StartPoint.uro += moveBy;
        this.EndPoint.uro += moveBy;
    }

    /// <inheritdoc/>
    public override void SetScale(double ratio)
    {
        this.StartPoint *= ratio;
        this.EndPoint *= ratio;
        // Origin is a 2D point scaled by a float, so very large ratios lose precision compared to
        // the end points.
        this.Origin *= (float)ratio;
        this.FontSize *= ratio;
    }

    /// <inheritdoc/>
    public override void RotateAround(double angle, Vector2 pivot)
    {
        // Rotate line end points.
        this.StartPoint.uro = this.StartPoint.uro.RotatedAround(angle, pivot);
        // Only the line end points rotate; Origin and the alignment keep their values.
        this.EndPoint.uro = this.EndPoint.uro.RotatedAround(angle, pivot);
    }

    /// <inheritdoc/>
    public override void InitStyle(BoundingBox2 parentFrame)
    {
        // Only the end points grow the frame, so text extending past them is not counted.
        parentFrame.Expand(this.StartPoint.uro);
        parentFrame.Expand(this.EndPoint.uro);
    }

    /// <inheritdoc/>
    public override void Collect(ref List<Vector2> points, ref List<int> colors, BoundingBox2 frame)
    {
    }

    /// <inheritdoc/>
    public override bool HasContent()
    {
        // Returning false with an empty Collect means a label adds no points or colors to
        // collected geometry.
        return false;
    }

    /// <summary>
    /// Creates a new line from the string.
    /// </summary>
    /// <param name="fields">Array of the line properties.</param>
    /// <returns>New line.</returns>
    public static TextLabel ParseFields(string[] fields)
    {
        // The color is a hash of the start X, Y, Z and end X strings, masked to keep only the
        // upper nibble of each of the low three bytes, so equal coordinate text always gives the
        // same color.
        var color = HashCalculator.ComputeHash(fields[6] + fields[7] + fields[8] + fields[9]) & 15790320;

        // Needs at least 12 fields; a shorter array throws IndexOutOfRangeException, and an
        // unknown alignment name makes Enum.Parse throw.
        return new TextLabel(fields[1],
            new Vector2(double.Parse(fields[2], Cultures.Numbers), double.Parse(fields[3], Cultures.Numbers)),
            double.Parse(fields[4], Cultures.Numbers),
            (Alignment)Enum.Parse(typeof(Alignment), fields[5]),
            new Vector32(double.Parse(fields[6], Cultures.Numbers),
                double.Parse(fields[7], Cultures.Numbers),
                double.Parse(fields[8], Cultures.Numbers)),
            new Vector32(double.Parse(fields[9], Cultures.Numbers),
                double.Parse(fields[10], Cultures.Numbers),
                double.Parse(fields[11], Cultures.Numbers)),
            color);
    }

    /// <inheritdoc/>
    public override XElement ToXml(bool includeColor, int formatIndent = 5)
    {
        // The prefix built from formatIndent is passed to every point serializer so all
        // coordinates share one format.
        var indent = ElementBase.HashPrefix(formatIndent);

        return new XElement(ResourceStringLoader.LookupString(1372478168),
            new XAttribute(ResourceStringLoader.LookupString(1372475744), this.Text),
            new XAttribute(ResourceStringLoader.LookupString(1372482302), this.StartPoint.ToFormattedString(indent)),
            new XAttribute(ResourceStringLoader.LookupString(1372482282), this.EndPoint.ToFormattedString(indent)),
            new XAttribute(ResourceStringLoader.LookupString(1372557544), this.Origin.Format(indent)),
            new XAttribute(ResourceStringLoader.LookupString(1372475757), this.FontSize.ToString(Cultures.Numbers)),
            new XAttribute(ResourceStringLoader.LookupString(1372479213), this.TextAlignment.ToString()),
            includeColor ? new XAttribute(ResourceStringLoader.LookupString(1372481478), this.index.ToString()) : null);
    }

    /// <summary>
    /// Parses an xml element to text sample.
    /// </summary>
    /// <param name="sampleElement">Xml element.</param>
    /// <param name="loadedPdfVersion">Version of the loaded format.</param>
    /// <returns>Parsed text sample.</returns>
    internal static TextLabel FromXml(XElement sampleElement, int loadedPdfVersion)
    {
        // A missing attribute gives null and the Value access throws NullReferenceException; every
        // attribute read here is required.
        var text = sampleElement.Attribute(ResourceStringLoader.LookupString(1372475744)).Value;
        var position = Vector2.Parse(sampleElement.Attribute(ResourceStringLoader.LookupString(1372557544)).Value);

        // Color is reset to 0 on load, since only the index, not the depth, is written to XML.
        var sample = new TextLabel(text,
            position,
            double.Parse(sampleElement.Attribute(ResourceStringLoader.LookupString(1372475757)).Value, Cultures.Numbers),
            (Alignment)Enum.Parse(typeof(Alignment), sampleElement.Attribute(ResourceStringLoader.LookupString(1372479213)).Value),
            Vector32.Parse(sampleElement.Attribute(ResourceStringLoader.LookupString(1372482302)).Value),
            Vector32.Parse(sampleElement.Attribute(ResourceStringLoader.LookupString(1372482282)).Value),
            0);

        return sample;
    }
}
