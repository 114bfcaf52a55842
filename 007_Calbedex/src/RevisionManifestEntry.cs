/*
 * A manifest entry with fixed element names whose XML comes from the base class, plus a
 * RevitApiYear attribute that carries the year given to the constructor.
 */
using System.Xml.Linq;

public sealed class RevisionManifestEntry : ManifestEntry
{
    private readonly int _mRevitYear2023;

    public RevisionManifestEntry(string version, int revitYear) : base(version) { this._mRevitYear2023 = revitYear; }

    [System.Runtime.CompilerServices.SpecialName]
    public override string ElementName() => "Scaffold";

    [System.Runtime.CompilerServices.SpecialName]
    public override string ReferenceElementName() => "Scaffold Application";

    public override XElement CreateManifest(Vector32 extension)
    {
        XElement xElement = base.CreateManifest(extension);

        // SetAttributeValue overwrites any existing RevitApiYear instead of adding a second one.
        xElement.SetAttributeValue("RevitApiYear", this._mRevitYear2023);
        return xElement;
    }
}
