/// <summary>
/// Serializes upload settings under a resolved element name, returning the base class's XML output
/// without changes.
/// </summary>
internal sealed class UploadSettingsXml : FileBackedItem
    {
    #region Methods

    public override string GetElementName()
        {
        return StringResolver.Resolve(539622827);
        }

    public override System.Xml.Linq.XElement ToXml()
        {
        var myXml = base.ToXml();
        return myXml;
        }

    #endregion Methods
    }
