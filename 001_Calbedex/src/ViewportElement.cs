/*
 * Describes one viewport on a sheet for export into an XML manifest. It holds a UV outline, an
 * origin and two axis vectors that map model points into the viewport plane, sheet and view text,
 * and a list of annotation points. ToUv projects a model point onto the axes. Rescale multiplies
 * the axes by scaleFactor and divides the offset, outline and annotations by it, at most once.
 * CreateManifest extends the base element with sanitized text, vectors shifted by the placement
 * location, and one child element per annotation.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using Autodesk.Revit.DB;

public class ViewportElement : FileReference
{
	/// <summary>
	/// A label at viewport coordinates U and V. Rescale divides both by scaleFactor, and
	/// CreateManifest writes Note only when it is not null.
	/// </summary>
	public sealed class ViewportAnnotation
	{
		public double U;

		public double V;

		public string Title;

		public string Note;
	}

	/// <summary>
	/// Set by Rescale so that scaling happens only once per instance.
	/// </summary>
	private bool _isScaled;

	public bool IsEnabled;

	public bool IsLocked;

	public string SheetNumber;

	public string SheetName;

	public string Discipline;

	protected BoundingBoxUV OutlineUv;

	public XYZ AxisU;

	public XYZ AxisV;

	public XYZ Origin;

	public double? Rotation;

	public string ViewName;

	public string ViewType;

	public string Level;

	public string Notes;

	private XYZ _offset;

	/// <summary>
	/// Read only by Rescale, so changing it after Rescale has run has no effect. At zero, the
	/// divisions in Rescale yield infinity or NaN.
	/// </summary>
	public int scaleFactor = 1;

	public List<ViewportElement.ViewportAnnotation> Labels = new List<ViewportElement.ViewportAnnotation>();

	public ViewportElement(string id, string viewName, BoundingBoxUV outline, XYZ origin, XYZ axisU, XYZ axisV, double? rotation) : base(id)
	{
		this.OutlineUv = outline;
		this.Origin = origin;
		this.AxisU = axisU;
		this.AxisV = axisV;
		this.Rotation = rotation;
		this.ViewName = viewName;
	}

	/// <summary>
	/// Also records an offset, which Rescale later divides by scaleFactor.
	/// </summary>
	public ViewportElement(string id, string viewName, BoundingBoxUV outline, XYZ origin, XYZ axisU, XYZ axisV, double? rotation, XYZ offset) : this(id, viewName, outline, origin, axisU, axisV, rotation)
	{
		this.SetOffset(offset);
	}

	public override string GetManifestElementName()
	{
		return StringResolver.Resolve(539535764);
	}

	public bool GetIsScaled()
	{
		return this._isScaled;
	}

	private void SetIsScaled(bool scaled)
	{
		this._isScaled = scaled;
	}

	public XYZ GetOffset()
	{
		return this._offset;
	}

	private void SetOffset(XYZ value)
	{
		this._offset = value;
	}

	public BoundingBoxUV GetOutline()
	{
		return this.OutlineUv;
	}

	/// <summary>
	/// Converts feet to metres, reorders the components to (Y, Z, X) and subtracts Origin. It then
	/// projects onto each axis and divides by that axis's squared length, so a non-unit axis scales
	/// the result. With AxisU = (2,0,0) and a relative point (4,1,0), U = 8 / 4 = 2.
	/// </summary>
	public Point2D ToUv(XYZ modelPoint)
	{
		XYZ xYZ = GeometryConversion.ConvertFeetToMetres(modelPoint);
		xYZ = new XYZ(xYZ.Y, xYZ.Z, xYZ.X);
		xYZ -= this.Origin;
		return new Point2D(this.AxisU.DotProduct(xYZ) / this.AxisU.DotProduct(this.AxisU), this.AxisV.DotProduct(xYZ) / this.AxisV.DotProduct(this.AxisV));
	}

	/// <summary>
	/// Multiplying the axes by k divides ToUv results by k, which keeps them consistent with the
	/// divided outline and labels. With scaleFactor 100, an outline max U of 50 becomes 0.5. Calls
	/// after the first return at once.
	/// </summary>
	public void Rescale()
	{
		if (this.GetIsScaled())
		{
			return;
		}
		this.AxisU *= (double)this.scaleFactor;
		this.AxisV *= (double)this.scaleFactor;
		// The offset is left null if none was given, since only the eight-argument constructor sets it.
		if (this.GetOffset() != null) this.SetOffset(this.GetOffset() / (double)this.scaleFactor);
		this.OutlineUv = new BoundingBoxUV(this.OutlineUv.Min.U / (double)this.scaleFactor, this.OutlineUv.Min.V / (double)this.scaleFactor, this.OutlineUv.Max.U / (double)this.scaleFactor, this.OutlineUv.Max.V / (double)this.scaleFactor);
		foreach (ViewportElement.ViewportAnnotation current in this.Labels)
		{
			current.U /= (double)this.scaleFactor;
			current.V /= (double)this.scaleFactor;
		}
		this.SetIsScaled(true);
	}

	public override XElement CreateManifest(Vector3 location)
	{
		XElement xElement = base.CreateManifest(location);
		// Each text field goes through Sanitize with one shared substitute. A null field stays
		// null, and setting a null value leaves the attribute absent.
		xElement.SetAttributeValue(StringResolver.Resolve(539622543), TextSanitizer.Sanitize(this.SheetNumber, StringResolver.Resolve(539593483)));
		xElement.SetAttributeValue(StringResolver.Resolve(539622528), TextSanitizer.Sanitize(this.SheetName, StringResolver.Resolve(539593483)));
		xElement.SetAttributeValue(StringResolver.Resolve(539622640), TextSanitizer.Sanitize(this.Discipline, StringResolver.Resolve(539593483)));
		xElement.SetAttributeValue(StringResolver.Resolve(539622609), TextSanitizer.Sanitize(this.ViewName, StringResolver.Resolve(539593483)));
		xElement.SetAttributeValue(StringResolver.Resolve(539622594), TextSanitizer.Sanitize(this.ViewType, StringResolver.Resolve(539593483)));
		xElement.SetAttributeValue(StringResolver.Resolve(539622449), TextSanitizer.Sanitize(this.Level, StringResolver.Resolve(539593483)));
		// Only the origin is shifted by the placement location; the axes are written as stored.
		XYZ origin = this.Origin + XyzConversions.ToXyz(location);
		// Each vector is written as three invariant-culture numbers through one shared format, so
		// the output does not depend on the machine's locale.
		xElement.SetAttributeValue(StringResolver.Resolve(539622506), string.Format(StringResolver.Resolve(539622495),
			this.AxisU.X.ToString(StringResolver.Resolve(539622756), CultureInfo.InvariantCulture),
			this.AxisU.Y.ToString(StringResolver.Resolve(539622756), CultureInfo.InvariantCulture),
			this.AxisU.Z.ToString(StringResolver.Resolve(539622756), CultureInfo.InvariantCulture)));
		xElement.SetAttributeValue(StringResolver.Resolve(539622477), string.Format(StringResolver.Resolve(539622495),
			this.AxisV.X.ToString(StringResolver.Resolve(539622756), CultureInfo.InvariantCulture),
			this.AxisV.Y.ToString(StringResolver.Resolve(539622756), CultureInfo.InvariantCulture),
			this.AxisV.Z.ToString(StringResolver.Resolve(539622756), CultureInfo.InvariantCulture)));
		xElement.SetAttributeValue(StringResolver.Resolve(539622466), string.Format(StringResolver.Resolve(539622495),
			origin.X.ToString(StringResolver.Resolve(539622756), CultureInfo.InvariantCulture),
			origin.Y.ToString(StringResolver.Resolve(539622756), CultureInfo.InvariantCulture),
			origin.Z.ToString(StringResolver.Resolve(539622756), CultureInfo.InvariantCulture)));
		if (this.Rotation.HasValue)
		{
			// Adds the location's Y component to the stored rotation; with no rotation, the
			// attribute is left out.
			double rotation = this.Rotation.Value + location.Y;
			xElement.SetAttributeValue(StringResolver.Resolve(539620277), rotation.ToString(CultureInfo.InvariantCulture));
		}
		// bool.ToString gives "True" or "False".
		xElement.SetAttributeValue(StringResolver.Resolve(539620254), this.IsEnabled.ToString());
		if (!string.IsNullOrWhiteSpace(this.Notes))
		{
			// Notes is written as it is, and only when it has non-whitespace content.
			xElement.SetAttributeValue(StringResolver.Resolve(539622746), this.Notes);
		}
		foreach (ViewportElement.ViewportAnnotation current in this.Labels)
		{
			XElement xElement2 = new XElement(StringResolver.Resolve(539620240));
			// Writes the current U and V, which are already divided if Rescale has run.
			xElement2.SetAttributeValue(StringResolver.Resolve(539620229), current.U);
			xElement2.SetAttributeValue(StringResolver.Resolve(539620349), current.V);
			xElement2.SetAttributeValue(StringResolver.Resolve(539622609), current.Title);
			if (current.Note != null)
			{
				xElement2.SetAttributeValue(StringResolver.Resolve(539620341), TextSanitizer.Sanitize(current.Note, StringResolver.Resolve(539593483)));
			}
			xElement.Add(xElement2);
		}
		return xElement;
	}
}
