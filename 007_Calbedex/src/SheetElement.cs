/*
 * Describes one sheet view as a plugin item: a 2D bounding box, an origin with U and V axes, text
 * labels and a list of markers. ToXml writes these out as attributes and child elements.
 * ProjectPoint and ToUv map 3D points onto the U and V axes. ApplyScale rescales the axes, anchor,
 * bounds and markers together by ScaleFactor, and the scaled flag makes any later call do nothing.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

public class SheetElement : PluginItem
{
	/// <summary>
	/// Set by ApplyScale so the rescale runs at most once per instance; no public member clears it.
	/// </summary>
	private bool _isScaled;

	public bool IsVisible;

	public string Code;

	public string Name;

	public string Category;

	private BoundingBox2 _bounds;

	public Vector32 AxisU;

	public Vector32 AxisV;

	public Vector32 Origin;

	public double? Elevation;

	public string Level;

	public string Zone;

	public string Room;

	public string Comment;

	private Vector32 _anchor;

	/// <summary>
	/// ApplyScale divides bounds, anchor and markers by this value and multiplies the axes by it.
	/// ToXml writes it only when it is not 1.
	/// </summary>
	public int ScaleFactor = 1;

	public bool Enabled = true;

	public List<SheetMarker> Markers = new List<SheetMarker>();

	/// <summary>
	/// Anchor stays unset here, so GetAnchor returns the default Vector32 until the anchored
	/// overload is used.
	/// </summary>
	public SheetElement(string key, string level, BoundingBox2 bounds, Vector32 origin, Vector32 axisU, Vector32 axisV, double? elevation) : base(key)
	{
		_bounds = bounds;
		Origin = origin;
		AxisU = axisU;
		AxisV = axisV;
		Elevation = elevation;
		Level = level;
	}

	/// <summary>
	/// Runs the other constructor first, then stores the anchor.
	/// </summary>
	public SheetElement(string key, string level, BoundingBox2 bounds, Vector32 origin, Vector32 axisU, Vector32 axisV, double? elevation, Vector32 anchor) : this(key, level, bounds, origin, axisU, axisV, elevation)
	{
		SetAnchor(anchor);
	}

	public override string ElementName => ResourceStringLoader.LookupString(1372561970);

	public bool IsScaled()
	{
		return _isScaled;
	}

	private void SetScaled(bool value)
	{
		_isScaled = value;
	}

	public Vector32 GetAnchor()
	{
		return _anchor;
	}

	private void SetAnchor(Vector32 anchor)
	{
		_anchor = anchor;
	}

	public BoundingBox2 GetBounds()
	{
		return _bounds;
	}

	public Vector2 ToUv(Vector32 point)
	{
		// Unlike ProjectPoint, the input first passes through VectorUtils.ToModelSpace; the
		// remaining steps are the same.
		Vector32 local = VectorUtils.ToModelSpace(point);
		local = new Vector32(local.Y, local.Z, local.X);
		local -= Origin;
		return new Vector2(AxisU.Dot(local) / AxisU.Dot(AxisU), AxisV.Dot(local) / AxisV.Dot(AxisV));
	}

	public Vector2 ProjectPoint(double x, double y, double z)
	{
		return ProjectPoint(new Vector32(x, y, z));
	}

	public Vector2 ProjectPoint(Vector32 point)
	{
		// Components are rotated so that (x, y, z) becomes (y, z, x) before Origin is subtracted;
		// for example, (1, 2, 3) becomes (2, 3, 1).
		point = new Vector32(point.Y, point.Z, point.X);
		point -= Origin;
		// Dividing by the squared axis length gives the coordinate in units of the axis length.
		// With AxisU (2, 0, 0) and a shifted point (8, 0, 0), u is 16 / 4 = 4.
		double u = AxisU.Dot(point) / AxisU.Dot(AxisU);
		double v = AxisV.Dot(point) / AxisV.Dot(AxisV);
		return new Vector2(u, v);
	}

	public void ApplyScale()
	{
		if (IsScaled())
		{
			return;
		}
		// Multiplying an axis by f divides every projected coordinate by f, because the dot
		// product grows by f and the squared length by f². Dividing bounds, anchor and markers by
		// f keeps them in step. With f = 2, AxisU (1, 0, 0) becomes (2, 0, 0), and a point at 10
		// projects to 20 / 4 = 5.
		AxisU *= ScaleFactor;
		AxisV *= ScaleFactor;
		SetAnchor(new Vector32(GetAnchor().X / ScaleFactor, GetAnchor().Y / ScaleFactor, GetAnchor().Z / ScaleFactor));
		_bounds = new BoundingBox2(new Vector2(_bounds.Min.X / ScaleFactor, _bounds.Min.Y / ScaleFactor), new Vector2(_bounds.Max.X / ScaleFactor, _bounds.Max.Y / ScaleFactor));
		foreach (SheetMarker marker in Markers)
		{
			marker.X = marker.X / ScaleFactor;
			marker.Y = marker.Y / ScaleFactor;
		}
		SetScaled(true);
	}

	public override XElement ToXml(Vector32 offset)
	{
		XElement element = base.ToXml(offset);
		// Text attributes pass through ReplacementTable.ApplyReplacements with the same
		// resource-string argument before they are written.
		element.SetAttributeValue(ResourceStringLoader.LookupString(1372561980), ReplacementTable.ApplyReplacements(Code, ResourceStringLoader.LookupString(1372535153)));
		element.SetAttributeValue(ResourceStringLoader.LookupString(1372561965), ReplacementTable.ApplyReplacements(Name, ResourceStringLoader.LookupString(1372535153)));
		element.SetAttributeValue(ResourceStringLoader.LookupString(1372561949), ReplacementTable.ApplyReplacements(Category, ResourceStringLoader.LookupString(1372535153)));
		if (ScaleFactor != 1)
		{
			element.SetAttributeValue(ResourceStringLoader.LookupString(1372561934), ScaleFactor);
		}
		element.SetAttributeValue(ResourceStringLoader.LookupString(1372562942), ReplacementTable.ApplyReplacements(Level, ResourceStringLoader.LookupString(1372535153)));
		element.SetAttributeValue(ResourceStringLoader.LookupString(1372562925), ReplacementTable.ApplyReplacements(Zone, ResourceStringLoader.LookupString(1372535153)));
		element.SetAttributeValue(ResourceStringLoader.LookupString(1372562908), ReplacementTable.ApplyReplacements(Room, ResourceStringLoader.LookupString(1372535153)));
		element.SetAttributeValue(ResourceStringLoader.LookupString(1372562864), Enabled.ToString());
		// Numbers use this shared format with invariant culture, so the output does not depend on
		// the machine locale.
		string numberFormat = ResourceStringLoader.LookupString(1372562057);
		element.SetAttributeValue(ResourceStringLoader.LookupString(1372562851), string.Format(ResourceStringLoader.LookupString(1372562863), _bounds.Min.X.ToString(numberFormat, CultureInfo.InvariantCulture), _bounds.Min.Y.ToString(numberFormat, CultureInfo.InvariantCulture)));
		element.SetAttributeValue(ResourceStringLoader.LookupString(1372562841), string.Format(ResourceStringLoader.LookupString(1372562863), _bounds.Max.X.ToString(numberFormat, CultureInfo.InvariantCulture), _bounds.Max.Y.ToString(numberFormat, CultureInfo.InvariantCulture)));
		// Only the written origin is shifted by the offset's translation; the stored Origin and
		// the axes stay unchanged.
		Vector32 origin = Origin + offset.Translation;
		element.SetAttributeValue(ResourceStringLoader.LookupString(1372562821), string.Format(ResourceStringLoader.LookupString(1372562802), AxisU.X.ToString(numberFormat, CultureInfo.InvariantCulture), AxisU.Y.ToString(numberFormat, CultureInfo.InvariantCulture), AxisU.Z.ToString(numberFormat, CultureInfo.InvariantCulture)));
		element.SetAttributeValue(ResourceStringLoader.LookupString(1372562784), string.Format(ResourceStringLoader.LookupString(1372562802), AxisV.X.ToString(numberFormat, CultureInfo.InvariantCulture), AxisV.Y.ToString(numberFormat, CultureInfo.InvariantCulture), AxisV.Z.ToString(numberFormat, CultureInfo.InvariantCulture)));
		element.SetAttributeValue(ResourceStringLoader.LookupString(1372562797), string.Format(ResourceStringLoader.LookupString(1372562802), origin.X.ToString(numberFormat, CultureInfo.InvariantCulture), origin.Y.ToString(numberFormat, CultureInfo.InvariantCulture), origin.Z.ToString(numberFormat, CultureInfo.InvariantCulture)));
		if (Elevation.HasValue)
		{
			// Elevation is shifted by the offset's Y component and is written only when it has a
			// value.
			double elevation = Elevation.Value + offset.Y;
			element.SetAttributeValue(ResourceStringLoader.LookupString(1372562776), elevation.ToString(CultureInfo.InvariantCulture));
		}
		element.SetAttributeValue(ResourceStringLoader.LookupString(1372562737), IsVisible.ToString());
		// A null, empty or whitespace comment writes no attribute.
		if (!string.IsNullOrWhiteSpace(Comment))
		{
			element.SetAttributeValue(ResourceStringLoader.LookupString(1372562039), Comment);
		}
		// Each marker becomes a child element. Its note is written only when not blank and its
		// text only when not null, and the text passes through the same replacements.
		foreach (SheetMarker marker in Markers)
		{
			XElement markerElement = new XElement(ResourceStringLoader.LookupString(1372562723));
			markerElement.SetAttributeValue(ResourceStringLoader.LookupString(1372562728), marker.X);
			markerElement.SetAttributeValue(ResourceStringLoader.LookupString(1372562704), marker.Y);
			markerElement.SetAttributeValue(ResourceStringLoader.LookupString(1372562942), marker.Kind);
			if (!string.IsNullOrWhiteSpace(marker.Note))
			{
				markerElement.SetAttributeValue(ResourceStringLoader.LookupString(1372562712), marker.Note);
			}
			if (marker.Text != null)
			{
				markerElement.SetAttributeValue(ResourceStringLoader.LookupString(1372562692), ReplacementTable.ApplyReplacements(marker.Text, ResourceStringLoader.LookupString(1372535153)));
			}
			element.Add(markerElement);
		}
		return element;
	}

	/// <summary>
	/// Plain marker data whose X and Y are divided by ScaleFactor in ApplyScale together with the
	/// bounds.
	/// </summary>
	public sealed class SheetMarker
	{
		public double X;

		public double Y;

		public string Kind;

		public string Text;

		public string Note;
	}
}
