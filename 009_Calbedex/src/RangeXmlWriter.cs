using System.Globalization;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Autodesk.Revit.DB;

public class RangeXmlWriter : ScalableViewport
{
    public RangeXmlWriter(string id, string description, BoundingBoxUV cropBox, XYZ origin, XYZ basisX, XYZ basisY, double? elevationOffset) : base(id, description, cropBox, origin, basisX, basisY, elevationOffset) { }

    public RangeXmlWriter(string id, string description, BoundingBoxUV cropBox, XYZ origin, XYZ basisX, XYZ basisY, double? elevationOffset, XYZ offset) : base(id, description, cropBox, origin, basisX, basisY, elevationOffset, offset) { }

    [SpecialName]
    public override string GetXmlName()
    {
        return StringTable.Get(1874089018);
    }

    public override XElement ToXml(Vector32 vector)
    {
        XElement element = base.ToXml(vector);
        // The scale attribute is written only when Scale is not 1.
        if (Scale != 1)
        {
            element.SetAttributeValue(StringTable.Get(1874088958), Scale);
        }
        element.SetAttributeValue(StringTable.Get(1874088888), IsEnabled.ToString());
        XName minName = StringTable.Get(1874088875);
        string pointFormat = StringTable.Get(1874088799);
        // Invariant culture keeps '.' as the decimal separator whatever the user's locale is, so
        // the XML reads the same on every machine.
        string minU = CropBox.Min.U.ToString(StringTable.Get(1874089025), CultureInfo.InvariantCulture);
        string minV = CropBox.Min.V.ToString(StringTable.Get(1874089025), CultureInfo.InvariantCulture);
        // Min and max are each written as one attribute, built from the same point format string.
        element.SetAttributeValue(minName, string.Format(pointFormat, minU, minV));
        XName maxName = StringTable.Get(1874088785);
        string maxFormat = StringTable.Get(1874088799);
        string maxU = CropBox.Max.U.ToString(StringTable.Get(1874089025), CultureInfo.InvariantCulture);
        string maxV = CropBox.Max.V.ToString(StringTable.Get(1874089025), CultureInfo.InvariantCulture);
        element.SetAttributeValue(maxName, string.Format(maxFormat, maxU, maxV));
        return element;
    }
}
