/*
 * Builds XML elements that describe an export of one file or directory. A placeholder reference
 * writes a resolved placeholder value instead of its path, and adds the file name in a separate
 * attribute so the element still carries the name.
 */
using System.Xml.Linq;

/// <summary>
/// Base for stand alone exports of files
/// </summary>
public abstract class FileReference
{
    public string Path;
    public bool IsPlaceholder;
    private readonly string _nodeName;
    private readonly string _localName;

    public abstract string GetManifestElementName();

    /// <summary>
    /// Base for stand alone exports of files
    /// </summary>
    /// <param name="filePath">FilePath / Directory to be exported</param>
    public FileReference(string filePath)
    {
        this.Path = filePath;
    }

    public virtual string GetRootElementName()
    {
        return _nodeName;
    }

    public virtual string GetEntryElementName()
    {
        return _localName;
    }

    public virtual XElement CreateManifest(Vector3 req)
    {
        XElement exportElement = new XElement(GetManifestElementName());
        exportElement.SetAttributeValue(StringResolver.Resolve(539622803), IsPlaceholder ? StringResolver.Resolve(539622788) : this.Path);
        if (IsPlaceholder)
        {
            // System.IO.Path is written out in full because the Path field hides the class name
            // here; GetFileName returns the last path segment.
            exportElement.SetAttributeValue(StringResolver.Resolve(539622895), System.IO.Path.GetFileName(this.Path));
        }
        return exportElement;
    }

    public virtual XElement CreateEntryElement(Vector3 req)
    {
        XElement exportElement = new XElement(GetEntryElementName());
        exportElement.SetAttributeValue(StringResolver.Resolve(539622803), IsPlaceholder ? StringResolver.Resolve(539622788) : this.Path);
        // Unlike CreateManifest, entries skip the file name when their element name equals one
        // resolved name.
        if (IsPlaceholder && GetEntryElementName() != StringResolver.Resolve(539622872))
        {
            exportElement.SetAttributeValue(StringResolver.Resolve(539622895), System.IO.Path.GetFileName(this.Path));
        }
        return exportElement;
    }

    public virtual XElement CreateNamedElement(string externalId)
    {
        XElement exportElement = new XElement(GetRootElementName());
        exportElement.SetAttributeValue(StringResolver.Resolve(539622857), System.IO.Path.GetFileName(this.Path));
        // Unlike the other two builders, this one ignores IsPlaceholder and always writes the file
        // name together with externalId.
        exportElement.SetAttributeValue(StringResolver.Resolve(539622718), externalId);
        return exportElement;
    }
}
