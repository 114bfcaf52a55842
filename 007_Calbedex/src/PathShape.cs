/*
 * Holds a 2D shape as a point list plus flat index lists for edges and triangles, and keeps them
 * consistent however the shape is built: Parse reads a token record, AddContour and AddContours
 * append polylines, and FromXml restores what ToXml writes. Edge and triangle entries are
 * positions in Points, so the Add methods offset new indices by the number of points already
 * present. The transform overrides move points in place, and InitStyle and Collect read them back
 * for bounds and edge sampling.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

internal sealed partial class PathShape : ElementBase
{
	public List<Vector2> Points = new List<Vector2>();

	/// <summary>
	/// Indices into Points; Parse adds three per triangle record, and the Add methods add
	/// triangulator output shifted past earlier points.
	/// </summary>
	public List<int> Triangles = new List<int>();

	/// <summary>
	/// Index pairs into Points, one pair per segment; a non-empty list also makes InitStyle pad the
	/// bounds by the stroke.
	/// </summary>
	public List<int> Edges = new List<int>();

	public int Colour;

	public byte[] Payload;

	public List<Vector2> Handles = new List<Vector2>();

	public double Thickness;

	public bool Enabled = true;

	public PathShape.ShapeKind Kind;

	public bool Flagged;

	/// <summary>
	/// fill and stroke are reached only through the Get and Set methods at the end and are not
	/// written by ToXml.
	/// </summary>
	private FillStyle fill;

	private StrokeStyle stroke;

	public bool Snapped = true;

	public PathShape(int depth, int colour, double thickness, int index, byte[] payload = null, bool flagged = false, uint? parentId = default(uint?))
	{
		base.depth = depth;
		this.Colour = colour;
		this.Thickness = thickness;
		base.index = index;
		this.Payload = payload;
		this.Flagged = flagged;
		base.parentId = parentId;
	}

	/// <summary>
	/// Translates the shape by adding offset to each entry of Points.
	/// </summary>
	public override void AddPoint(Vector2 offset)
	{
		for (int i = 0; i < this.Points.Count; i++)
		{
			this.Points[i] += offset;
		}
	}

	/// <summary>
	/// Thickness scales with the points so the stroke keeps its width relative to the geometry,
	/// e.g. factor 2 turns thickness 0.5 into 1.
	/// </summary>
	public override void SetScale(double factor)
	{
		for (int i = 0; i < this.Points.Count; i++)
		{
			this.Points[i] *= factor;
		}
		this.Thickness *= factor;
	}

	/// <summary>
	/// Only positions change; rotation keeps distances, so Thickness needs no update.
	/// </summary>
	public override void RotateAround(double amount, Vector2 origin)
	{
		for (int i = 0; i < this.Points.Count; i++)
		{
			this.Points[i] = this.Points[i].RotatedAround(amount, origin);
		}
	}

	/// <summary>
	/// A fresh box is built first so the stroke padding applies to this shape alone before it is
	/// merged into target.
	/// </summary>
	public override void InitStyle(BoundingBox2 target)
	{
		BoundingBox2 bounds = new BoundingBox2();
		foreach (Vector2 point in this.Points)
		{
			bounds.Expand(point);
		}
		// With edges present the box grows by half the thickness on both axes, e.g. Thickness 0.4
		// moves lww back by (0.2, 0.2) and lwx forward by the same.
		if (this.Edges.Count > 0)
		{
			bounds.Expand(bounds.lww - new Vector2(this.Thickness / 2.0, this.Thickness / 2.0));
			bounds.Expand(bounds.lwx + new Vector2(this.Thickness / 2.0, this.Thickness / 2.0));
		}
		target.Expand(bounds);
	}

	/// <summary>
	/// Emits one point per Edges entry, so a vertex shared by two segments is added twice; depths
	/// receives base.depth in step so both lists stay the same length.
	/// </summary>
	public override void Collect(ref List<Vector2> points, ref List<int> depths, BoundingBox2 bounds)
	{
		foreach (int i in this.Edges)
		{
			points.Add(this.Points[i]);
			depths.Add(base.depth);
		}
	}

	public override string ToString()
	{
		return string.Concat(new string[]
		{
			ResourceStringLoader.LookupString(1372478546),
			ElementBase.Join<Vector2>(this.Points),
			ResourceStringLoader.LookupString(1372579188),
			ElementBase.Join<int>(this.Edges),
			ResourceStringLoader.LookupString(1372579188),
			ElementBase.Join<int>(this.Triangles)
		});
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override bool HasContent()
	{
		return false;
	}

	/// <summary>
	/// Token layout: fields[1..4] are depth, colour, thickness and index, fields[5] is the point
	/// count N, fields[6] the record token count M, then 2N coordinates from fields[7] and M record
	/// tokens after them.
	/// </summary>
	public static PathShape Parse(string[] fields, bool highBits)
	{
		PathShape shape = new PathShape(int.Parse(fields[1]), int.Parse(fields[2]), double.Parse(fields[3], Cultures.Numbers), int.Parse(fields[4]), null, false, null);
		// With highBits set, a fixed mask is ORed into depth and colour through long arithmetic
		// before narrowing back to int.
		if (highBits)
		{
			shape.depth = (int)((long)shape.depth | 4278190080L);
			shape.Colour = (int)((long)shape.Colour | 4278190080L);
		}
		int num = 5;
		int num2 = 6;
		int num3 = int.Parse(fields[num]);
		int num4 = int.Parse(fields[num2]);
		for (int i = 0; i < num3; i++)
		{
			shape.Points.Add(new Vector2(double.Parse(fields[num + 2 + i * 2], Cultures.Numbers), double.Parse(fields[num + 3 + i * 2], Cultures.Numbers)));
		}
		int num5 = 0;
		// Records start right after the coordinates, e.g. N = 2 puts coordinates at fields[7..10]
		// and records from fields[11].
		int num6 = num2 + 1 + num3 * 2;
		List<List<Vector2>> list = new List<List<Vector2>>();
		list.Add(new List<Vector2>());
		// num5 counts every token consumed, count tokens included, so the loop stops after M
		// tokens; each record is a count, whose sign is ignored, followed by that many point
		// indices.
		while (num4 > num5)
		{
			int num7 = int.Parse(fields[num6 + num5++]);
			num7 = Math.Abs(num7);
			// A three-index record is stored as a triangle directly; any other size is
			// triangulated below.
			if (num7 == 3)
			{
				shape.Triangles.Add(int.Parse(fields[num6 + num5++]));
				shape.Triangles.Add(int.Parse(fields[num6 + num5++]));
				shape.Triangles.Add(int.Parse(fields[num6 + num5++]));
			}
			else
			{
				// The one reused contour is cleared so each record is triangulated alone;
				// BuildIndices returns positions within array, which are mapped back to point
				// indices.
				list[0].Clear();
				int[] array = new int[num7];
				for (int j = 0; j < num7; j++)
				{
					array[j] = int.Parse(fields[num6 + num5++]);
					list[0].Add(shape.Points[array[j]]);
				}
				foreach (int item in PointIndexBuilder.BuildIndices(list, default(RenderMode)))
				{
					shape.Triangles.Add(array[item]);
				}
			}
		}
		// Edges stay empty here, so a parsed shape gets no stroke padding in InitStyle.
		return shape;
	}

	/// <summary>
	/// Appends contour and indexes it from the old point count; contour must be non-empty because
	/// its last element is read.
	/// </summary>
	public void AddContour(List<Vector2> contour, bool addEdges, bool addTriangles)
	{
		int count = this.Points.Count;
		this.Points.AddRange(contour);
		// Edges are built before the closing duplicate is trimmed, so a closed contour keeps its
		// final segment.
		if (addEdges)
		{
			for (int i = 0; i < contour.Count - 1; i++)
			{
				this.Edges.Add(i + count);
				this.Edges.Add(i + 1 + count);
			}
		}
		// The repeated closing point is removed from the caller's list, not from Points, so the
		// triangulator sees each corner once.
		if (contour[contour.Count - 1] == contour[0])
		{
			contour.RemoveAt(contour.Count - 1);
		}
		if (addTriangles)
		{
			// Triangulator indices are local to the contour and are shifted by count, e.g. count 4
			// turns 0 into 4.
			foreach (int item in new Triangulator().Triangulate(contour.ToArray(), false))
			{
				this.Triangles.Add(item + count);
			}
		}
	}

	public void AddContours(List<List<Vector2>> contours, bool addEdges, bool addTriangles)
	{
		// With neither flag set nothing is added, not even points.
		if (!addEdges && !addTriangles)
		{
			return;
		}
		// Consecutive duplicate points are removed in place from the caller's lists, e.g. A, A, B
		// becomes A, B.
		foreach (List<Vector2> poly in contours)
		{
			int i = 1;
			while (i < poly.Count)
			{
				if (poly[i - 1] == poly[i])
				{
					poly.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}
		}
		if (!addEdges)
		{
			// Triangles need area, so contours of two points or fewer are dropped; the filter
			// builds a new list and leaves the caller's list as it was.
			contours = contours.Where((List<Vector2> l) => l.Count > 2).ToList<List<Vector2>>();
		}
		int baseIndex = this.Points.Count;
		foreach (List<Vector2> list in contours)
		{
			if (addEdges)
			{
				// Points.Count is read before this contour is appended, so each contour's segments
				// index its own points.
				for (int j = 0; j < list.Count - 1; j++)
				{
					this.Edges.Add(this.Points.Count + j);
					this.Edges.Add(this.Points.Count + j + 1);
				}
			}
			this.Points.AddRange(list);
		}
		if (addTriangles)
		{
			// All kept contours are triangulated together with indices counted from the first
			// appended point; baseIndex shifts them past existing points, e.g. 10 turns 0 into 10.
			int[] array = PointIndexBuilder.BuildIndices(contours, default(RenderMode));
			if (baseIndex > 0)
			{
				array = Array.ConvertAll<int, int>(array, (int d) => d + baseIndex);
			}
			this.Triangles.AddRange(array);
		}
	}

	/// <summary>
	/// Optional attributes are null slots; XElement skips null content, so each appears only when
	/// its condition holds.
	/// </summary>
	public override XElement ToXml(bool includeIndex, int decimals = 5)
	{
		string format = ElementBase.HashPrefix(decimals);
		XName elementName = ResourceStringLoader.LookupString(1372478149);
		object[] array = new object[11];
		array[0] = new XAttribute(ResourceStringLoader.LookupString(1372478876), base.depth.ToString());
		array[1] = new XAttribute(ResourceStringLoader.LookupString(1372478558), this.Colour.ToString());
		// Thickness uses the invariant culture with a format from HashPrefix(decimals), matching
		// FromXml's invariant parse.
		array[2] = new XAttribute(ResourceStringLoader.LookupString(1372478536), this.Thickness.ToString(format, CultureInfo.InvariantCulture));
		array[3] = new XAttribute(ResourceStringLoader.LookupString(1372478520), ElementBase.JoinPoints(this.Points, decimals));
		array[4] = new XAttribute(ResourceStringLoader.LookupString(1372478505), ElementBase.Join<int>(this.Triangles));
		array[5] = new XAttribute(ResourceStringLoader.LookupString(1372478489), ElementBase.Join<int>(this.Edges));
		array[6] = (includeIndex ? new XAttribute(ResourceStringLoader.LookupString(1372481478), base.index.ToString()) : null);
		// Enabled is written only when false; FromXml treats the attribute's presence alone as
		// disabled.
		array[7] = (this.Enabled ? null : new XAttribute(ResourceStringLoader.LookupString(1372478469), 0));
		array[8] = (this.Kind != default(PathShape.ShapeKind) ? new XAttribute(ResourceStringLoader.LookupString(1372479479), (int)this.Kind) : null);
		array[9] = (this.Flagged ? new XAttribute(ResourceStringLoader.LookupString(1372479456), this.Flagged.ToString()) : null);
		object[] content = array;
		int num = 10;
		XAttribute parentAttribute;
		if (base.parentId == null)
		{
			parentAttribute = null;
		}
		else
		{
			XName name = ResourceStringLoader.LookupString(1372485608);
			parentAttribute = new XAttribute(name, base.parentId.Value.ToString());
		}
		content[num] = parentAttribute;
		XElement xelement = new XElement(elementName, content);
		// Handles are written only alongside a payload and when non-empty, matching FromXml, which
		// reads them only when a payload exists.
		if (this.Payload != null)
		{
			xelement.Add(new XAttribute(ResourceStringLoader.LookupString(1372479441), Convert.ToBase64String(this.Payload)));
			if (this.Handles.Count > 0)
			{
				xelement.Add(new XAttribute(ResourceStringLoader.LookupString(1372479431), ElementBase.JoinPoints(this.Handles, decimals)));
			}
		}
		return xelement;
	}

	/// <summary>
	/// The index comes from the caller, since ToXml may omit it.
	/// </summary>
	internal static PathShape FromXml(XElement element, int index)
	{
		PathShape shape = new PathShape(int.Parse(element.Attribute(ResourceStringLoader.LookupString(1372478876)).Value), int.Parse(element.Attribute(ResourceStringLoader.LookupString(1372478558)).Value), double.Parse(element.Attribute(ResourceStringLoader.LookupString(1372478536)).Value, CultureInfo.InvariantCulture), index, null, false, null);
		if (element.Attribute(ResourceStringLoader.LookupString(1372485608)) != null)
		{
			shape.parentId = new uint?(uint.Parse(element.Attribute(ResourceStringLoader.LookupString(1372485608)).Value));
		}
		// Each comma-separated token is parsed as one value; empty entries are dropped, so an
		// empty attribute gives an empty list.
		string[] array = element.Attribute(ResourceStringLoader.LookupString(1372478520)).Value.Split(new char[]
		{
			','
		}, StringSplitOptions.RemoveEmptyEntries);
		string[] array2 = element.Attribute(ResourceStringLoader.LookupString(1372478505)).Value.Split(new char[]
		{
			','
		}, StringSplitOptions.RemoveEmptyEntries);
		string[] array3 = element.Attribute(ResourceStringLoader.LookupString(1372478489)).Value.Split(new char[]
		{
			','
		}, StringSplitOptions.RemoveEmptyEntries);
		shape.Points = (from d in array select Vector2.Parse(d)).ToList<Vector2>();
		shape.Triangles = (from d in array2 select int.Parse(d)).ToList<int>();
		shape.Edges = (from d in array3 select int.Parse(d)).ToList<int>();
		if (element.Attribute(ResourceStringLoader.LookupString(1372478469)) != null)
		{
			shape.Enabled = false;
		}
		if (element.Attribute(ResourceStringLoader.LookupString(1372479479)) != null)
		{
			shape.Kind = (PathShape.ShapeKind)int.Parse(element.Attribute(ResourceStringLoader.LookupString(1372479479)).Value);
		}
		XAttribute xattribute = element.Attribute(ResourceStringLoader.LookupString(1372479456));
		if (xattribute != null)
		{
			// A value bool.TryParse rejects leaves Flagged false, because the out argument is
			// reset.
			bool.TryParse(xattribute.Value, out shape.Flagged);
		}
		XAttribute xattribute2 = element.Attribute(ResourceStringLoader.LookupString(1372479441));
		if (xattribute2 != null)
		{
			shape.Payload = Convert.FromBase64String(xattribute2.Value);
			if (element.Attribute(ResourceStringLoader.LookupString(1372479431)) != null)
			{
				string[] array4 = element.Attribute(ResourceStringLoader.LookupString(1372479431)).Value.Split(new char[]
				{
					','
				}, StringSplitOptions.RemoveEmptyEntries);
				shape.Handles = (from d in array4 select Vector2.Parse(d)).ToList<Vector2>();
			}
		}
		return shape;
	}

	public StrokeStyle GetStroke()
	{
		return this.stroke;
	}

	public void SetStroke(StrokeStyle value)
	{
		this.stroke = value;
	}

	public FillStyle GetFill()
	{
		return this.fill;
	}

	public void SetFill(FillStyle value)
	{
		this.fill = value;
	}
}
