/*
 * Builds XML elements that describe a plugin's file. Each subclass supplies the element name, and
 * the ToXml variants write either the literal "calbedex_api" for embedded items or the file path,
 * adding the bare file name where it is needed. ToXml also reads the facility-project flag and the
 * stored pure PDF setting, so the same item can serialize differently under different
 * configuration.
 */
using System.Xml.Linq;
using Calbedex.Plugins.Core.Config;

public abstract class PluginItem
{
    public string FilePath;

    public bool IsEmbedded;

    private readonly string _referenceElementName;

    private readonly string _attributeName;

    public abstract string GetElementName();

    protected PluginItem(string filePath)
    {
        FilePath = filePath;
    }

    public virtual string GetReferenceElementName()
    {
        return _referenceElementName;
    }

    public virtual string GetAttributeName()
    {
        return _attributeName;
    }

    public virtual XElement ToXml(Vector32 point)
    {
        var element = new XElement(GetElementName());

        // True only in a facility project when the runtime type is exactly SheetElement;
        // subclasses of it do not match.
        var pureExcel = FeatureFlags.IsFacilityProject() &&
                        GetType() != typeof(LayoutGroup) &&
                        GetType() == typeof(SheetElement);
        var state = (PurePdfMode)PluginSettings2.GetInt(PluginConfigKey.PurePdfState);
        var isPdf = IsEmbedded;
        if ((state == PurePdfMode.Pure || state == PurePdfMode.PureOptional) &&
            !pureExcel)
        {
            // The extension check is case-sensitive, so "C:\a\b.xlsx" gives "calbedex_api" plus a
            // file name of b.xlsx, while "b.XLSX" keeps its full path.
            isPdf = IsEmbedded || System.IO.Path.GetExtension(FilePath) == ".xlsx";
            element.SetAttributeValue(ResourceStringLoader.LookupString(1372562232), isPdf ? "calbedex_api" : FilePath);
        }
        else
        {
            element.SetAttributeValue(ResourceStringLoader.LookupString(1372562232), IsEmbedded ? "calbedex_api" : FilePath);
        }

        // Outside the pure branch isPdf equals IsEmbedded, so the file name is written exactly
        // when the source attribute is "calbedex_api".
        if (isPdf)
        element.SetAttributeValue(ResourceStringLoader.LookupString(1372562204), System.IO.Path.GetFileName(FilePath));
            

        return element;
    }

    public virtual XElement ToXmlSimple(Vector32 point)
    {
        var element = new XElement(GetAttributeName());

        element.SetAttributeValue(ResourceStringLoader.LookupString(1372562232), IsEmbedded ? "calbedex_api" : FilePath);

        // Embedded items get the file name unless the element name equals one resource-looked-up
        // name.
        if (IsEmbedded && GetAttributeName() != ResourceStringLoader.LookupString(1372562165))
            element.SetAttributeValue(ResourceStringLoader.LookupString(1372562204), System.IO.Path.GetFileName(FilePath));

        return element;
    }

    public virtual XElement ToXmlWithText(string line)
    {

        var element = new XElement(GetReferenceElementName());

        element.SetAttributeValue(ResourceStringLoader.LookupString(1372562150), System.IO.Path.GetFileName(FilePath));

        element.SetAttributeValue(ResourceStringLoader.LookupString(1372562131), line);

        return element;
    }
}
