/*
 * Exported element with an optional label: ToPdfXml returns the base element and adds a label
 * attribute only when label has non-whitespace text.
 */
using System.Xml.Linq;

internal sealed class LabelledElement : ExportedFile
{
    public string label;

    public override string CreateElementName => StringResolver.Resolve(539619658);

    public override XElement ToPdfXml(Vector3 position)
    {
        var t = base.ToPdfXml(position);
        if (!string.IsNullOrWhiteSpace(label))
        {
            t.SetAttributeValue(StringResolver.Resolve(539622746), label);
        }

        return t;
    }
}
