/*
 * XML container node that accepts only NamedMeasure children, at most one per unit, and writes
 * each child's XML under its own element.
 */
using System;
using System.Linq;
using System.Xml.Linq;

internal sealed class ContainerNode2 : ElementNode
{
    public override string GetElementName()
    {
        return StringTable.kjf(1874088162);
    }

    public sealed override void AddChild(ElementNode child)
    {
        NamedMeasure measure = child as NamedMeasure;
        if (measure == null)
        {
            throw new InvalidCastException(string.Format(StringTable.kjf(1874093264), StringTable.kjf(1874093285), typeof(NamedMeasure), child.GetType().Name));
        }

        // A measure whose unit matches an existing child's unit is rejected with
        // ArgumentException.
        if (GetChildren().Cast<NamedMeasure>().Any(existing => existing.GetUnit() == measure.GetUnit()))
        {
            throw new ArgumentException(StringTable.kjf(1874093119));
        }

        base.AddChild(measure);
    }

    public override XElement ToXml()
    {
        // An empty container produces null rather than an empty element.
        if (!GetChildren().Any())
        {
            return null;
        }

        XElement element = base.ToXml();
        foreach (NamedMeasure measure in GetChildren().Cast<NamedMeasure>())
        {
            element.Add(measure.ToXml());
        }
        return element;
    }
}
