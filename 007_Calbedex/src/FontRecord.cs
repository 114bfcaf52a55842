/*
 * Holds the settings of one font entry and derives ScaleFactor from unit markers in its unit text
 * at construction. Both constructors assign the same fields and call ParseUnit, and only the
 * second sets OptionalVariant. ApplyMetrics later replaces Metrics with values read from a metrics
 * source.
 */
using System.Globalization;
using System.Text.RegularExpressions;

internal sealed class FontRecord
{
    public string CalbedexGuid;
    public string Family;
    public string Variant;
    public string UnitText;
    public Vector2 Offset;
    public RowGroup Alignment;
    public LayoutOptions Options;
    public bool IsEnabled;
    public ViewportState Metrics;
    [System.Runtime.Serialization.DataMember(IsRequired = false)]
    public double ScaleFactor; // This property is optional hence the "System.Runtime.Serialization.DataMember(IsRequired=false)" tag. It is this way to make deserialization possible.
    [System.Runtime.Serialization.DataMember(IsRequired = false)]
    public EntityId? OptionalVariant; // This property is optional hence the "System.Runtime.Serialization.DataMember(IsRequired=false)" tag. It is this way to make deserialization possible.
    public FontRecord(string guid, string family, string variant, string unitText, Vector2 offset, RowGroup alignment, LayoutOptions options, bool isEnabled, ViewportState metrics)
    {
        CalbedexGuid = guid;
        Family = family;
        Variant = variant;
        UnitText = unitText;
        Offset = offset;
        Alignment = alignment;
        Options = options;
        IsEnabled = isEnabled;
        Metrics = metrics;
        // ScaleFactor is computed once here, so changing UnitText later does not update it.
        ScaleFactor = ParseUnit(unitText);
        OptionalVariant = null;
    }
    public FontRecord(string guid, string family, string variant, string unitText, Vector2 offset, RowGroup alignment, LayoutOptions options, bool isEnabled, ViewportState metrics, EntityId? optionalVariant)
    {
        CalbedexGuid = guid;
        Family = family;
        Variant = variant;
        UnitText = unitText;
        Offset = offset;
        Alignment = alignment;
        Options = options;
        IsEnabled = isEnabled;
        Metrics = metrics;
        ScaleFactor = ParseUnit(unitText);
        OptionalVariant = optionalVariant;
    }
    public void ApplyMetrics(IFontMetricsSource source)
    {
        // A new ViewportState is built, so any field not copied from the source keeps what the
        // parameterless constructor gives it rather than the previous value.
        var metrics = new ViewportState();
        metrics.Width = source.GetWidth();
        metrics.IsVisible = source.GetIsVisible();
        metrics.Top = source.GetTop();
        metrics.Left = source.GetLeft();
        Metrics = metrics;
    }
    private static double ParseUnit(string blockText)
    {
        // A %U(...) marker wins over %M(...): "%U(m) %M(3)" returns 0.3048. Units other than m and
        // cm fall through to the multiplier check.
        var matchMetersCentimeters = Regex.Match(blockText, "%U\\(([^)]*)\\)");
        if (matchMetersCentimeters.Success)
        {
            var unit = matchMetersCentimeters.Groups[1].Value;
            switch (unit)
            {
                case "m":
                    return 0.3048;
                case "cm":
                    // Centimetres per foot, from the international foot.
                    return 30.48;
            }
        }
        var matchMultiplier = Regex.Match(blockText, "%M\\(([^)]*)\\)");
        if (matchMultiplier.Success)
        {
            // The multiplier is parsed with the invariant culture, so "%M(2.5)" gives 2.5
            // regardless of locale. An empty or non-numeric value such as "%M()" makes
            // double.Parse throw FormatException.
            return double.Parse(matchMultiplier.Groups[1].Value, CultureInfo.InvariantCulture);
        }
        // Text with neither marker scales by 1.
        return 1;
    }
}
