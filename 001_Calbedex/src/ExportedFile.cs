/*
 * Describes an exported file as an XML element in three shapes: a PDF form named by the subclass
 * through CreateElementName, an alternate form, and a labelled form. Each of the first two shapes
 * puts either the file path or a fixed embedded marker in the same attribute, and embedded files
 * also carry their bare file name. The PDF form additionally reads the plugin's PDF setting and
 * the session's project kind.
 */
using System.IO;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Config;

/// <summary>
/// A file that is exported and described as an XML element
/// </summary>
public abstract class ExportedFile
{
    public string FilePath;
    public bool IsEmbedded;
    private readonly string elementName;
    private readonly string alternateElementName;

    public abstract string CreateElementName();

    public ExportedFile(string filePath)
    {
        FilePath = filePath;
    }

    public virtual string GetElementName()
    {
        return elementName;
    }

    public virtual string GetAlternateElementName()
    {
        return alternateElementName;
    }

    public virtual XElement ToPdfXml(Vector3 position)
    {
        var element = new XElement(CreateElementName());
        bool isSiteDrawing = SessionManager.IsSiteProject() && GetType() != typeof(Panel) && GetType() == typeof(DrawingElement);
        // When the PDF setting is Forced or Enabled and the item is not a site drawing, files with
        // one specific extension are embedded even if IsEmbedded is false; otherwise IsEmbedded
        // alone decides.
        var pdfState = (TriState)PluginConfigCache.GetInt(PluginConfigKey.PurePdfState);
        bool embed = IsEmbedded;
        if ((pdfState == TriState.Forced || pdfState == TriState.Enabled) && !isSiteDrawing)
        {
            embed = IsEmbedded || Path.GetExtension(FilePath) == StringResolver.Resolve(539622815);
            element.SetAttributeValue(StringResolver.Resolve(539622803), embed ? StringResolver.Resolve(539622788) : FilePath);
        }
        else
        {
            element.SetAttributeValue(StringResolver.Resolve(539622803), IsEmbedded ? StringResolver.Resolve(539622788) : FilePath);
        }

        if (embed)
        {
            element.SetAttributeValue(StringResolver.Resolve(539622895), Path.GetFileName(FilePath));
        }

        return element;
    }

    public virtual XElement ToAlternateXml(Vector3 position)
    {
        var element = new XElement(GetAlternateElementName());
        element.SetAttributeValue(StringResolver.Resolve(539622803), IsEmbedded ? StringResolver.Resolve(539622788) : FilePath);
        // Unlike the PDF form, one particular alternate element name never gets the file-name
        // attribute, even when the file is embedded.
        if (IsEmbedded && GetAlternateElementName() != StringResolver.Resolve(539622872))
        {
            element.SetAttributeValue(StringResolver.Resolve(539622895), Path.GetFileName(FilePath));
        }

        return element;
    }

    public virtual XElement ToXmlWithLabel(string label)
    {
        var element = new XElement(GetElementName());
        element.SetAttributeValue(StringResolver.Resolve(539622857), Path.GetFileName(FilePath));
        element.SetAttributeValue(StringResolver.Resolve(539622718), label);
        return element;
    }
}
