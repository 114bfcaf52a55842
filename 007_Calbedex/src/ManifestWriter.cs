/*
 * Adds scale, hidden-state and UV-bounds attributes to the manifest element built by the
 * ViewportLayout base.
 */
using System.Globalization;
using System.Xml.Linq;

public class ManifestWriter : ViewportLayout
{
	public override string ElementName => ResourceStringLoader.LookupString(1372561970);

	public override XElement CreateManifest(Vector32 originOffset)
	{
		XElement result = base.CreateManifest(originOffset);
		// Scale is written only when it differs from 1, so the default scale leaves no attribute.
		if (scale != 1)
		{
			result.SetAttributeValue(ResourceStringLoader.LookupString(1372561934), scale);
		}
		result.SetAttributeValue(ResourceStringLoader.LookupString(1372562864), IsHidden.ToString());
		string numberFormat = ResourceStringLoader.LookupString(1372562057);
		// Invariant culture keeps the decimal separator fixed whatever the machine locale is. The
		// min and max corners share one pair format.
		result.SetAttributeValue(ResourceStringLoader.LookupString(1372562851), string.Format(ResourceStringLoader.LookupString(1372562863), uvBounds.Min.U.ToString(numberFormat, CultureInfo.InvariantCulture), uvBounds.Min.V.ToString(numberFormat, CultureInfo.InvariantCulture)));
		result.SetAttributeValue(ResourceStringLoader.LookupString(1372562841), string.Format(ResourceStringLoader.LookupString(1372562863), uvBounds.Max.U.ToString(numberFormat, CultureInfo.InvariantCulture), uvBounds.Max.V.ToString(numberFormat, CultureInfo.InvariantCulture)));
		return result;
	}
}
