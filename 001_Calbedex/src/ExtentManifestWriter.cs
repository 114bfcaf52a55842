/// <summary>
/// Adds the scale, lock state and UV outline extent of the viewport
/// to the manifest element.
/// </summary>
public class ExtentManifestWriter : ViewportElement
{
    #region Manifest

    /// <summary>
    /// Name of the manifest element.
    /// </summary>
    public override string GetManifestElementName()
    {
        // The element name comes from a resolved string. It is used as the override of the base
        // class's naming member.
        return StringResolver.Resolve(539622557);
    }

    /// <summary>
    /// <see cref="ViewportElement.CreateManifest(Vector3)"/>
    /// </summary>
    public override System.Xml.Linq.XElement CreateManifest(Vector3 _OutputInstance)
    {
        // The base class builds the element first, and the viewport's own attributes are added to
        // it.
        var xmlManifest = base.CreateManifest(_OutputInstance);

        // A scale of exactly 1 is not written, so only non-unit factors reach the manifest.
        if (this.scaleFactor != 1) {
            xmlManifest.SetAttributeValue(
                StringResolver.Resolve(539622625), this.scaleFactor);
        }
        // The lock flag is stored as bool.ToString text, "True" or "False".
        xmlManifest.SetAttributeValue(
            StringResolver.Resolve(539622429), this.IsLocked.ToString());
        // The lower UV corner is written as one attribute. Both coordinates use the same resolved
        // number format and the invariant culture, so the output does not depend on the machine's
        // culture.
        xmlManifest.SetAttributeValue(
            StringResolver.Resolve(539622416), string.Format(
            StringResolver.Resolve(539622404),
            this.OutlineUv.Min.U.ToString(
            StringResolver.Resolve(539622756), System.Globalization.CultureInfo.InvariantCulture),
            this.OutlineUv.Min.V.ToString(
            StringResolver.Resolve(539622756), System.Globalization.CultureInfo.InvariantCulture)));
        // The upper UV corner is written with the same format pattern as the lower one.
        xmlManifest.SetAttributeValue(
            StringResolver.Resolve(539622518),
            string.Format(
            StringResolver.Resolve(539622404),
            this.OutlineUv.Max.U.ToString(
            StringResolver.Resolve(539622756), System.Globalization.CultureInfo.InvariantCulture),
            this.OutlineUv.Max.V.ToString(
            StringResolver.Resolve(539622756), System.Globalization.CultureInfo.InvariantCulture)));
        return xmlManifest;
    }
    #endregion
}
