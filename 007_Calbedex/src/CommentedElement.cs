/*
 * Plugin item that serializes like its base and, when Comment holds visible text, adds it as an
 * attribute. Its tag name comes from the resource string table.
 */
using System.Xml.Linq;

internal sealed class CommentedElement : PluginItem
{
    public string Comment;

    public override XElement ToXml(Vector32 origin)
    {
        XElement element = base.ToXml(origin);

        // Null, empty or whitespace-only comments add no attribute.
        if (!string.IsNullOrWhiteSpace(Comment))
        {
            element.SetAttributeValue(ResourceStringLoader.LookupString(1372562039), Comment);
        }

        return element;
    }

    public override string GetTagName()
    {
        return ResourceStringLoader.LookupString(1372563043);
    }
}
