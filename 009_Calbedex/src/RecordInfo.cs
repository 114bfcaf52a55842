/*
 * Holds a named item with its path, extension, unit text, category, owner, status, publish flag
 * and view bounds. It also holds a numeric unit factor that both constructors derive from the unit
 * text. The view bounds can later be replaced from document metrics.
 */
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

internal sealed class RecordInfo
{
    public string Name;

    public string Path;

    public string Extension;

    public string Unit;

    public Vector2 Category;

    public ItemBuckets Owner;

    public ProjectionKind Status;

    public bool IsPublished;

    public ViewBounds Metadata;

    /// <summary>
    /// Optional in data-contract serialization; otherwise both constructors compute it from the
    /// unit text.
    /// </summary>
    [DataMember(IsRequired = false)]
    public double UnitFactor;

    [DataMember(IsRequired = false)]
    public Identifier2? ExtraValue;

    public RecordInfo(string name, string path, string extension, string unit, Vector2 category, ItemBuckets owner, ProjectionKind status, bool isPublished, ViewBounds metadata)
    {
        Name = name;
        Path = path;
        Extension = extension;
        Unit = unit;
        Category = category;
        Owner = owner;
        Status = status;
        IsPublished = isPublished;
        Metadata = metadata;
        // A unit string that matches neither pattern yields 1.0.
        UnitFactor = ParseUnitFactor(unit);
        ExtraValue = null;
    }

    public RecordInfo(string name, string path, string extension, string unit, Vector2 category, ItemBuckets owner, ProjectionKind status, bool isPublished, ViewBounds metadata, Identifier2? extraValue)
    {
        Name = name;
        Path = path;
        Extension = extension;
        Unit = unit;
        Category = category;
        Owner = owner;
        Status = status;
        IsPublished = isPublished;
        Metadata = metadata;
        ExtraValue = extraValue;
        UnitFactor = ParseUnitFactor(unit);
    }

    public void ApplyProperties(DocumentMetrics metrics)
    {
        // Replaces the whole ViewBounds object, so any member not set here holds whatever a new
        // ViewBounds has.
        Metadata = new ViewBounds
        {
            Right = metrics.GetScale(),
            IsClipped = metrics.GetIsFixed(),
            Top = metrics.GetPivotY(),
            Left = metrics.GetOffsetX()
        };
    }

    /// <summary>
    /// Checks two regex patterns in order. If a captured value from the first matches one of two
    /// specific strings, the fixed factor 0.3048 or 0.3048006096012192 is returned. Otherwise the
    /// second pattern's group 1 is parsed as a number, and 1.0 is the fallback.
    /// </summary>
    private static double ParseUnitFactor(string unit)
    {
        Match match = Regex.Match(unit, StringTable.kjf(1874180986));
        if (match.Success)
        {
            string value = match.Groups[1].Value;
            // If the first pattern matches but its capture equals neither string, control falls
            // through to the second pattern.
            if (value == StringTable.kjf(1874180963))
            {
                return 0.3048;
            }
            if (value == StringTable.kjf(1874180890))
            {
                return 0.3048006096012192;
            }
        }
        Match match2 = Regex.Match(unit, StringTable.kjf(1874180878));
        if (match2.Success)
        {
            // With the invariant culture, "2.5" parses as 2.5 regardless of machine locale. An
            // unparsable capture throws out of the constructor.
            return double.Parse(match2.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
        }
        return 1.0;
    }
}
