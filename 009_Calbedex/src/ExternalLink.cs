/*
 * An XML element node for a linked file. The constructor checks the path, the software value and
 * the GUID, and ToXml adds the file name, software and GUID as attributes to the element from the
 * base class.
 */
using System;
using System.IO;
using System.Xml.Linq;

internal sealed class ExternalLink : ElementNode
{
    #region Fields
    private readonly BimSoftware m_software;
    private readonly string m_guid;
    private readonly string m_fileName;
    #endregion Fields

    #region Constructors
    public ExternalLink(string filePath, BimSoftware software, string guid)
    {
        if (string.IsNullOrWhiteSpace(filePath))
            throw new ArgumentNullException(StringTable.kjf(1874093004), StringTable.kjf(1874092993));

        // Rejects any integer cast to BimSoftware that names no member of the enum.
        if (!Enum.IsDefined(typeof(BimSoftware), software))
            throw new ArgumentNullException(StringTable.kjf(1874092954), string.Format(StringTable.kjf(1874092943), software));

        if (guid == null)
            throw new ArgumentNullException(StringTable.kjf(1874092975), StringTable.kjf(1874092964));

        // Refuses blank strings and the empty GUID in its default string form, but accepts any
        // other text, even if it is not a valid GUID.
        if (guid == Guid.Empty.ToString() || guid.Trim() == string.Empty)
            throw new ArgumentException(StringTable.kjf(1874092868), StringTable.kjf(1874092915) + guid);

        // Only the file name is kept, so the directory part of the path never reaches the XML.
        m_fileName = Path.GetFileName(filePath);
        m_software = software;
        m_guid = guid;
    }//ExternalLink()
    #endregion Constructors

    #region Methods
    public override string GetElementName()
    {
        return StringTable.kjf(1874088190);
    }//GetElementName()

    public override XElement ToXml()
    {
        XElement element = base.ToXml();
        element.SetAttributeValue(StringTable.kjf(1874117617), m_fileName);
        element.SetAttributeValue(StringTable.kjf(1874088177), m_software);
        element.SetAttributeValue(StringTable.kjf(1874088152), m_guid);
        return element;
    }//ToXml()
    #endregion Methods
}//ExternalLink
