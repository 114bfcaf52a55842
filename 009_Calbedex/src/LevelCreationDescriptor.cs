/*
 * A hashed file element whose XML element name is looked up in the string table, while its XML
 * serialization is left to the base class.
 */
using System.Xml.Linq;

internal sealed class LevelCreationDescriptor : HashedFileElement
{
    public LevelCreationDescriptor(string path) : base(path) { }

    public override string GetElementName()
    {
        return StringTable.kjf(1874087989);
    }

    public override XElement ToXml()
    {
        return base.ToXml();
    }
}
