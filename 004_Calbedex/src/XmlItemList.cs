/*
 * Holds keyed XmlChildItem children under one XML tag, rejects other child types and duplicate
 * keys, and serializes to null when empty.
 */
using System;
using System.Linq;
using System.Xml.Linq;

internal sealed class XmlItemList : Parent
{
    public override string TagName => StringTable.Get(-1170401774);

    public sealed override void AddChild(Parent child)
    {
        XmlChildItem item = child as XmlChildItem;
        if (item == null)
        {
            throw new InvalidCastException(string.Format(StringTable.Get(-1170398688), StringTable.Get(-1170398699), typeof(XmlChildItem), child.GetType().Name));
        }
        // Each add scans every existing child and compares keys with ==.
        if (GetChildren().Cast<XmlChildItem>().Any(existing => existing.GetKey() == item.GetKey()))
        {
            throw new ArgumentException(StringTable.Get(-1170398513));
        }
        base.AddChild(item);
    }

    public override XElement ToXml()
    {
        // An empty list gives null rather than an empty element, so callers must handle a missing
        // element.
        if (!GetChildren().Any())
        {
            return null;
        }
        XElement element = base.ToXml();
        foreach (XmlChildItem item in GetChildren().Cast<XmlChildItem>())
        {
            element.Add(item.ToXml());
        }
        return element;
    }
}
