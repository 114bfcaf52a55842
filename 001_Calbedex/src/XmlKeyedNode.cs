using System.Xml.Linq;

#region Namespaces

using imtmp = System.Reflection; //grab the original and give it an alias
#endregion

internal sealed class XmlKeyedNode : FileBackedItem
{
    public override string GetElementName()
    {
        return StringResolver.Resolve(539619572);
    }

    public override XElement ToXml()
    {
        XElement val = base.ToXml();

        return val;
    }
}
