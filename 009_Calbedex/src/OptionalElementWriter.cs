/*
 * A file reference whose XML output comes straight from the base class, under an element name
 * fetched from the string table.
 */
using System.Xml.Linq;

internal sealed class OptionalElementWriter : FileReference2
{
    private readonly bool _isOptional;
    private readonly bool _isHidden;

    /// <summary>
    /// Both flags default to false when omitted.
    /// </summary>
    public OptionalElementWriter(string name, bool isOptional = false, bool isHidden = false)
        : base(name)
    {
        _isOptional = isOptional;
        _isHidden = isHidden;
    }

    public override XElement ToXml(Vector32 value) 
        => base.ToXml(value);

    public override string GetXmlName() 
        => StringTable.Get(1874087965);
}
