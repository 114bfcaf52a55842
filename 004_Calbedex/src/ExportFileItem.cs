using System.IO;
using System.Xml.Linq;

/// <summary>
/// Abstract base class for a file entry that can be written to XML.
/// </summary>
public abstract class ExportFileItem
{
    /// <summary>
    /// Gets or sets the path of the file.
    /// </summary>
    public string FilePath;

    /// <summary>
    /// Gets or sets a value indicating whether the file name is written as well.
    /// </summary>
    public bool IncludeFileName;

    private readonly string elementName;
    private readonly string referenceName;

    /// <summary>
    /// Gets the XML element name used by <see cref="ToXml"/>.
    /// </summary>
    /// <returns>The XML element name.</returns>
    public abstract string GetTagName();

    /// <summary>
    /// Initializes a new instance of the <see cref="ExportFileItem"/> class with the specified file path.
    /// </summary>
    /// <param name="filePath">The path of the file.</param>
    protected ExportFileItem(string filePath)
    {
        FilePath = filePath;
    }

    /// <summary>
    /// Gets the XML element name used by <see cref="ToXmlWithLabel"/>.
    /// </summary>
    /// <returns>The XML element name.</returns>
    public virtual string GetElementName()
    {
        var result = this.elementName;
        return result;
    }

    /// <summary>
    /// Gets the XML element name used by <see cref="ToReferenceXml"/>.
    /// </summary>
    /// <returns>The XML element name.</returns>
    public virtual string GetReferenceName()
    {
        var result = this.referenceName;
        return result;
    }

    /// <summary>
    /// Export information regarding the specific file.
    /// </summary>
    /// <param name="position">The position related to the export.</param>
    /// <returns>Xml element with information.</returns>
    public virtual XElement ToXml(Vector3 position)
    {
        var element = new XElement(this.GetTagName());

        // True only for an exact PdfItem while the feature flag is on; subclasses of PdfItem do
        // not count.
        var isPdfItem = FeatureFlags.IsEnabled() && GetType() != typeof(PlainItem) &&
            GetType() == typeof(PdfItem);
        var pdfMode = (PdfMode)ConfigReader.GetValue(Calbedex.Plugins.Core.Config.PluginConfigKey.PurePdfState);
        // In either PDF mode, a non-PDF item also writes the placeholder instead of the path when
        // the extension matches the compared string, even if IncludeFileName is false.
        if ((pdfMode == PdfMode.Two ||
             pdfMode == PdfMode.One) &&
            !isPdfItem)
        {
            // Path.GetExtension includes the leading dot and keeps the case, so the comparison is
            // exact and case-sensitive.
            var path = IncludeFileName || Path.GetExtension(FilePath) == StringTable.Get(-1170402356);
            element.SetAttributeValue(StringTable.Get(-1170402368), path ? StringTable.Get(-1170402351) : FilePath);
        }
        else
        {
            // Outside the PDF modes, or for a PDF item, only IncludeFileName picks between the
            // placeholder and the full path.
            element.SetAttributeValue(StringTable.Get(-1170402368), IncludeFileName ? StringTable.Get(-1170402351) : FilePath);
        }

        // The file name attribute is added only when IncludeFileName is set, even if the path
        // attribute already holds the full path.
        if (IncludeFileName)
        {
            element.SetAttributeValue(StringTable.Get(-1170402756), Path.GetFileName(FilePath));
        }

        return element;
    }

    /// <summary>
    /// Export information regarding the specific file, as a reference element.
    /// </summary>
    /// <param name="position">The position related to the export.</param>
    /// <returns>Xml element with information.</returns>
    public virtual XElement ToReferenceXml(Vector3 position)
    {
        var element = new XElement(GetReferenceName());
        element.SetAttributeValue(StringTable.Get(-1170402368), IncludeFileName ? StringTable.Get(-1170402351) : FilePath);
        // For one reference element name, the file name attribute is left out even when
        // IncludeFileName is set.
        if (IncludeFileName && GetReferenceName() != StringTable.Get(-1170402811))
        {
            element.SetAttributeValue(StringTable.Get(-1170402756), Path.GetFileName(FilePath));
        }

        return element;
    }

    /// <summary>
    /// Get an element with the file name and the given label.
    /// </summary>
    /// <param name="type">The label.</param>
    /// <returns>Xml element with file name and label.</returns>
    public virtual XElement ToXmlWithLabel(string type)
    {
        var element = new XElement(GetElementName());
        // Only the file name is written here; the directory part of FilePath is dropped.
        element.SetAttributeValue(StringTable.Get(-1170402794), Path.GetFileName(FilePath));
        element.SetAttributeValue(StringTable.Get(-1170402709), type);
        return element;
    }
}
