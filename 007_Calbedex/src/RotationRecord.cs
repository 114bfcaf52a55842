/*
 * Holds one element's id, position, rotation angle and label as an immutable tree node. The
 * constructor checks all four, and ToXml writes them as attributes on the element built by the
 * base TreeNode.
 */
using System;
using System.Xml.Linq;

internal sealed class RotationRecord : TreeNode {
    private readonly string elementId;
    private readonly Vector32 location;
    private readonly double rotation;
    private readonly string label;
    public RotationRecord(string id, Vector32 position, double angle, string text) {
        if (string.IsNullOrWhiteSpace(id)) {
            throw new ArgumentException(ResourceStringLoader.LookupString(1372557379));
        }
        // This ordinal comparison rejects only the exact default text form of the empty Guid.
        if (id == Guid.Empty.ToString()) {
            throw new ArgumentException(ResourceStringLoader.LookupString(1372557331));
        }
        if (!position.IsValid()) {
            throw new ArgumentException(string.Format(ResourceStringLoader.LookupString(1372557588), ResourceStringLoader.LookupString(1372562797), position));
        }
        // The range is inclusive, so both -360 and 360 are accepted.
        if (angle < -360.0 || angle > 360.0) {
            throw new ArgumentException(ResourceStringLoader.LookupString(1372557525));
        }
        if (string.IsNullOrWhiteSpace(text)) {
            throw new ArgumentException(ResourceStringLoader.LookupString(1372558329));
        }
        elementId = id;
        location = position;
        rotation = angle;
        label = text;
    }
    public override string GetElementName() {
        return ResourceStringLoader.LookupString(1372562165);
    }
    public override XElement ToXml() {
        // The base element is built first and these attributes are added to it. An attribute with
        // a matching name has its value overwritten.
        XElement xElement = base.ToXml();
        xElement.SetAttributeValue(ResourceStringLoader.LookupString(1372563216), elementId);
        // The attribute text comes from Vector32's string form, so any reader must parse that
        // format.
        xElement.SetAttributeValue(ResourceStringLoader.LookupString(1372562797), location);
        xElement.SetAttributeValue(ResourceStringLoader.LookupString(1372563396), rotation);
        xElement.SetAttributeValue(ResourceStringLoader.LookupString(1372550210), label);
        return xElement;
    }
}
