using Autodesk.Revit.DB;

/// <summary>
/// File reference that adds format, cutting offset, rotation and optional properties XML to its
/// manifest elements.
/// </summary>
internal sealed class ManifestItem : FileReference
{
    private int _androidFormat;
    private int _cuttingPlaneOffset;
    private double _horisontalRotation;
    private string _properties;
    public string Comment;
    /// <summary>
    /// properties, when given, must be one well-formed XML element; it is parsed each time an
    /// element is built, and a parse failure throws.
    /// </summary>
    public ManifestItem(string name, int androidFormat, int cuttingPlaneOffset, double horisontalRotation, string properties = null) : base(name)
    {
        _androidFormat = androidFormat;
        _cuttingPlaneOffset = cuttingPlaneOffset;
        _horisontalRotation = horisontalRotation;
        _properties = properties;
    }

    public override string GetManifestElementName()
    {
        return "androidFormat";
    }

    public override string GetRootElementName()
    {
        return "csv";
    }

    public override string GetEntryElementName()
    {
        return "csv-";
    }

    public override System.Xml.Linq.XElement CreateManifest(Vector3 p) //CreateManifest
    {
        var manifest = base.CreateManifest(p);
        manifest.SetAttributeValue("androidFormat", _androidFormat);
        manifest.SetAttributeValue("cuttingOffset", _cuttingPlaneOffset);
        // Rotation is rounded to a whole number with invariant culture, e.g. 12.6 is written as
        // "13".
        manifest.SetAttributeValue("rotation", _horisontalRotation.ToString("0", System.Globalization.CultureInfo.InvariantCulture));

        if (_properties != null)
            manifest.Add(System.Xml.Linq.XElement.Parse(_properties));

        // Comment is written only when it has non-whitespace text.
        if (!string.IsNullOrWhiteSpace(Comment))
            manifest.SetAttributeValue("defaultDrawingName", Comment);

        return manifest;
    }

    public override System.Xml.Linq.XElement CreateNamedElement(string version)
    {
        var manifest = base.CreateNamedElement(version);
        manifest.SetAttributeValue("androidFormat", _androidFormat);
        manifest.SetAttributeValue("cuttingOffset", _cuttingPlaneOffset);
        manifest.SetAttributeValue("rotation", _horisontalRotation.ToString("0", System.Globalization.CultureInfo.InvariantCulture));

        if (_properties != null)
        {
            var x = System.Xml.Linq.XElement.Parse(_properties);
            // Here the parsed properties element is renamed before being added; CreateManifest
            // adds it under its own name.
            x.Name = "PragueProperties";
            manifest.Add(x);
        }
        return manifest;
    }
}
