/*
 * Builds XML elements that describe one file: a main element, a secondary element and a reference
 * element carrying a caller-given name. Subclasses supply the main element name. The base versions
 * of the secondary and reference names return fields that this constructor never assigns, so
 * subclasses override those methods to give them names.
 */
using System.Xml.Linq;

/// <summary>
///     Base class for manifest entries.
/// </summary>
public abstract class ManifestEntry
{
    public string FilePath;
    public bool UseFileNameOnly;
    private readonly string referenceElementName;
    private readonly string secondaryElementName;

    public abstract string ElementName();

    protected ManifestEntry(string filePath)
    {
        FilePath = filePath;
    }

    public virtual string ReferenceElementName()
    {
        return referenceElementName;
    }

    public virtual string SecondaryElementName()
    {
        return secondaryElementName;
    }

    public virtual XElement CreateManifest(Vector32 origin)
    {
        var manifest = new XElement(ElementName());
        // With UseFileNameOnly set, this attribute gets a fixed looked-up value instead of
        // FilePath, and the bare file name goes into a separate attribute below.
        manifest.SetAttributeValue(ResourceStringLoader.LookupString(1372562232), UseFileNameOnly ? ResourceStringLoader.LookupString(1372562217) : FilePath);

        if (UseFileNameOnly)
        {
            manifest.SetAttributeValue(ResourceStringLoader.LookupString(1372562204), System.IO.Path.GetFileName(FilePath));
        }

        return manifest;
    }

    public virtual XElement CreateSecondaryManifest(Vector32 origin)
    {
        var manifest = new XElement(SecondaryElementName());
        manifest.SetAttributeValue(ResourceStringLoader.LookupString(1372562232), UseFileNameOnly ? ResourceStringLoader.LookupString(1372562217) : FilePath);

        // Same as CreateManifest, except that the file-name attribute is left out when the
        // secondary element has one particular looked-up name.
        if (UseFileNameOnly && SecondaryElementName() != ResourceStringLoader.LookupString(1372562165))
        {
            manifest.SetAttributeValue(ResourceStringLoader.LookupString(1372562204), System.IO.Path.GetFileName(FilePath));
        }

        return manifest;
    }

    public virtual XElement CreateNamedElement(string name)
    {
        var element = new XElement(ReferenceElementName());
        // Always uses only the file-name part of FilePath, whatever UseFileNameOnly says.
        element.SetAttributeValue(ResourceStringLoader.LookupString(1372562150), System.IO.Path.GetFileName(FilePath));
        element.SetAttributeValue(ResourceStringLoader.LookupString(1372562131), name);
        
        return element;
    }
}
