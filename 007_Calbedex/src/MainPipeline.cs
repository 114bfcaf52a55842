/*
 * Collects the non-hidden door instances in a view and reads the bound line and arc curves of each
 * door's symbol geometry as drawn in the floor plan of its level. It writes them into one XML
 * document in the output directory, shifted by an origin offset and turned a quarter turn in plan.
 * ExportLinks drives the loop and hands each curve to exportLineSegment or exportArcSegment, which
 * apply the same transform, unit and axis steps. Hyperlink is a separate element that holds a
 * rectangle and a link target. It builds itself from XML or from a split text line, and keeps a
 * GoTo target point in step when moved, scaled or rotated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;

public sealed class LinkExporter
{
	/// <summary>
	/// Returns null when no door produced a label, and then no file is written; otherwise it
	/// returns a manifest entry naming the saved file. problemsCount counts only doors whose export
	/// threw after the geometry step. Doors the filter rejects, doors with no plan view for their
	/// level, and doors with no usable curves are skipped without being counted.
	/// </summary>
	public static ModelManifestEntry ExportLinks(Document doc, string outputDir, ElementFilter2 elementFilter, View view, Vector32 originCoordinate, out int problemsCount)
	{
		XElement layer = new XElement("legLabelLayer");
		// Floor plans from the whole document are searched for each door's level; the view passed
		// in only limits which doors are collected.
		List<View> floorPlans = RevitHelpers.RunViewQuery(doc, ViewType.FloorPlan);
		List<FamilyInstance> doors = (from c in new FilteredElementCollector(doc, view.Id).OfCategory(BuiltInCategory.OST_Doors).WhereElementIsNotElementType()
			.ToElements()
			.OfType<FamilyInstance>()
			where !c.Invisible
			select c).ToList();
		problemsCount = 0;
		foreach (FamilyInstance finst in doors)
		{
			try
			{
				// Doors the filter rejects are skipped; the id it returns becomes the label's
				// ftFranklinId attribute.
				if (!elementFilter.TryGetElementFlags(finst, out int roomID, false))
				{
					continue;
				}
				CurveSet curveSet = null;
				try
				{
					// Levels are matched by comparing ids as long values. The first floor plan
					// whose generating level equals the door's level wins, so with several plans
					// on one level the query's order decides.
					View levelView = floorPlans.FirstOrDefault((View v) => ElementIdExtensions.ToLong(v.GenLevel.Id) == ElementIdExtensions.ToLong(finst.LevelId));
					if (levelView == null)
					{
						continue;
					}
					Options options = new Options();
					options.IncludeNonVisibleObjects = false;
					options.ComputeReferences = false;
					options.View = levelView;
					GeometryElement geometry = finst.get_Geometry(options);
					List<Curve> curves = new List<Curve>();
					foreach (GeometryObject item in geometry)
					{
						// Each top-level geometry object is cast to GeometryInstance. For a
						// non-instance object the cast gives null, reading SymbolGeometry throws,
						// and the inner catch skips the whole door. Curves are in symbol
						// coordinates, which is why the instance transform is applied later.
						curves.AddRange((from g in (item as GeometryInstance).SymbolGeometry
							where g is Curve curve && curve.IsBound
							select g).Select((GeometryObject g) => (Curve)g).ToList());
					}
					if (curves.Count() < 1)
					{
						continue;
					}
					curveSet = new CurveSet();
					curveSet.Curves = curves;
				}
				catch
				{
					continue;
				}
				if (curveSet == null)
				{
					continue;
				}
				// The bounding box is taken in model coordinates with no view. For example, a box
				// from 0 to 2.1 m with origin Y of 0.5 gives z0 of -0.5 and z1 of 1.6, each
				// written with seven decimals.
				BoundingBoxXYZ boundingBox = finst.get_BoundingBox(null);
				XElement label = new XElement("legLabel");
				label.Add(new XAttribute("ftFranklinId", roomID));
				label.Add(new XAttribute("guid", finst.UniqueId));
				double bottom = UnitConverter.ToMeters(boundingBox.Min.Z) - originCoordinate.Y;
				label.Add(new XAttribute("z0", bottom.ToString("0.0000000", UnitConverter.EnUs)));
				double top = UnitConverter.ToMeters(boundingBox.Max.Z) - originCoordinate.Y;
				label.Add(new XAttribute("z1", top.ToString("0.0000000", UnitConverter.EnUs)));
				Transform transform = finst.GetTransform();
				// The origin's Z and X are taken as the plan X and Y offsets, and its Y is the
				// height datum subtracted from z0 and z1. The swapped axes must match the caller's
				// Vector32 layout.
				Vector2 offset = new Vector2(originCoordinate.Z, originCoordinate.X);
				XElement segments = new XElement("segments");
				// Curves other than lines and arcs are dropped silently, so a label can end up
				// with an empty segments element.
				foreach (Curve item2 in curveSet.Curves)
				{
					if (item2 is Line line)
					{
						LineSegment value = exportLineSegment(line, transform, offset);
						segments.Add(value.toXml(save: false));
					}
					else if (item2 is Arc arc)
					{
						ArcShape value2 = exportArcSegment(arc, transform, offset);
						segments.Add(value2.toXml(save: false));
					}
				}
				label.Add(segments);
				layer.Add(label);
			}
			catch
			{
				problemsCount++;
			}
		}
		if (!layer.Elements().Any())
		{
			return null;
		}
		XDocument document = new XDocument();
		XElement root = new XElement("document");
		root.SetAttributeValue("encoding", "utf-8");
		root.SetAttributeValue("CALBEDEX_LEGACY_RASTER_SHEETS", "1.0.0");
		document.Add(root);
		root.Add(layer);
		// The file name is fixed, so each call overwrites the previous output in the same
		// directory.
		string text = CalbedexUtils.bcfExtensionName + ".xml";
		document.Save(Path.Combine(outputDir, text));
		return new ModelManifestEntry(text);
	}

	private static ArcShape exportArcSegment(Arc curve, Transform trans, Vector2 origin)
	{
		XYZ center = curve.Center;
		XYZ start = curve.GetEndPoint(0);
		XYZ end = curve.GetEndPoint(1);
		// A downward normal, taken after the transform and any reflection, means the arc runs
		// clockwise in plan, so the ends are swapped to give an arc that runs counterclockwise.
		if ((trans.HasReflection ? -1 : 1) * trans.OfVector(curve.Normal).Z < 0.0)
		{
			XYZ swap = end;
			end = start;
			start = swap;
		}
		// Points are moved into model coordinates before conversion to meters, and only X and Y
		// are kept.
		start = UnitConverter.ToMeters(trans.OfPoint(start));
		end = UnitConverter.ToMeters(trans.OfPoint(end));
		center = UnitConverter.ToMeters(trans.OfPoint(center));
		Vector2 centerPoint = new Vector2(center.X, center.Y) + origin;
		Vector2 startPoint = new Vector2(start.X, start.Y) + origin;
		Vector2 endPoint = new Vector2(end.X, end.Y) + origin;
		// After the offset is added, the (y, -x) mapping turns each point a quarter turn clockwise
		// in plan; for example, (3, 1) becomes (1, -3). The line export uses the same mapping, so
		// arcs and lines stay aligned.
		return new ArcShape(new Vector2(startPoint.Y, -startPoint.X), new Vector2(endPoint.Y, -endPoint.X), new Vector2(centerPoint.Y, -centerPoint.X), 0, 0, null);
	}

	private static LineSegment exportLineSegment(Line curve, Transform trans, Vector2 origin)
	{
		XYZ endPoint = curve.GetEndPoint(0);
		XYZ endPoint2 = curve.GetEndPoint(1);
		endPoint = UnitConverter.ToMeters(trans.OfPoint(endPoint));
		endPoint2 = UnitConverter.ToMeters(trans.OfPoint(endPoint2));
		Vector2 first = new Vector2(endPoint.X, endPoint.Y) + origin;
		Vector2 second = new Vector2(endPoint2.X, endPoint2.Y) + origin;
		return new LineSegment(new Vector2(first.Y, -first.X), new Vector2(second.Y, -second.X), 0, 0, null);
	}

	/// <summary>
	/// Holds the curves gathered for one door; it is created only once at least one curve is found.
	/// </summary>
	public sealed class CurveSet
	{
		internal List<Curve> Curves;
	}
}

internal sealed class Hyperlink : ElementBase
{
	public Vector2 Location;

	public double Width;

	public double Height;

	public LinkType Kind = LinkType.URI;

	public string Target;

	public Vector2 GoToPoint;

	/// <summary>
	/// For GoTo links the target must have at least three '/'-separated parts, with the second and
	/// third parsed as the jump point's x and y. For example, "a/10.5/20" gives GoToPoint (10.5,
	/// 20), while a shorter target throws.
	/// </summary>
	public Hyperlink(Vector2 pos, double width, double height, LinkType type, string target)
	{
		this.Location = pos;
		this.Width = width;
		this.Height = height;
		this.Kind = type;
		if (type == LinkType.GoTo)
		{
			string[] array = target.Split(new char[1] { '/' });
			double x = double.Parse(array[1], Cultures.Numbers);
			double y = double.Parse(array[2], Cultures.Numbers);
			this.GoToPoint = new Vector2(x, y);
		}
		this.Target = target;
	}

	internal static Hyperlink FromXml(XElement element)
	{
		Vector2 pos = Vector2.Parse(element.Attribute("pos").Value);
		double width = double.Parse(element.Attribute("width").Value, Cultures.Numbers);
		double height = double.Parse(element.Attribute("height").Value, Cultures.Numbers);
		LinkType linkType = (LinkType)Enum.Parse(typeof(LinkType), element.Attribute("type").Value);
		string linkTarget = element.Attribute("target").Value;
		return new Hyperlink(pos, width, height, linkType, linkTarget);
	}

	/// <summary>
	/// The target is the text from the 'l' of "&lt;link" onward, with hex escapes replaced; if
	/// "&lt;link" is absent, IndexOf gives -1 and the whole line is used. Position, width, height
	/// and type come from parts 1 to 5. A GoTo link with an empty target becomes Unsupported, so
	/// the constructor never tries to split it.
	/// </summary>
	public static Hyperlink Parse(string line, string[] parts)
	{
		int num = line.IndexOf("<link") + 1;
		string data = PathLabel.ReplaceHexEscapes(line.Substring(num), "#");
		LinkType linkType = (LinkType)Enum.Parse(typeof(LinkType), parts[5]);
		if (linkType == LinkType.GoTo && string.IsNullOrEmpty(data))
		{
			linkType = LinkType.Unsupported;
		}
		return new Hyperlink(new Vector2(double.Parse(parts[1], Cultures.Numbers), double.Parse(parts[2], Cultures.Numbers)), double.Parse(parts[3], Cultures.Numbers), double.Parse(parts[4], Cultures.Numbers), linkType, data);
	}

	/// <summary>
	/// Only GoTo links carry a jump point, so only they move it along with the rectangle.
	/// </summary>
	public override void AddPoint(Vector2 movement)
	{
		this.Location += movement;
		if (this.Kind == LinkType.GoTo)
		{
			this.GoToPoint += movement;
		}
	}

	public override void SetScale(double factor)
	{
		this.Location *= factor;
		this.Width *= factor;
		this.Height *= factor;
		if (this.Kind == LinkType.GoTo)
		{
			this.GoToPoint *= factor;
		}
	}

	/// <summary>
	/// A rotated box is no longer axis-aligned, so the four rotated corners are enclosed in a new
	/// axis-aligned box. This box grows for angles other than quarter turns; for example, a 2 by 1
	/// box turned 45 degrees becomes about 2.12 by 2.12. Repeated rotations keep enlarging it.
	/// </summary>
	public override void Rotate(double angle, Vector2 pivot)
	{
		Vector2 corner1 = this.Location;
		Vector2 corner2 = new Vector2(this.Location.X + this.Width, this.Location.Y);
		Vector2 corner3 = new Vector2(this.Location.X + this.Width, this.Location.Y + this.Height);
		Vector2 corner4 = new Vector2(this.Location.X, this.Location.Y + this.Height);
		corner1 = corner1.Rotate(angle, pivot);
		corner2 = corner2.Rotate(angle, pivot);
		corner3 = corner3.Rotate(angle, pivot);
		corner4 = corner4.Rotate(angle, pivot);
		double num = Math.Min(Math.Min(corner1.X, corner2.X), Math.Min(corner3.X, corner4.X));
		double num2 = Math.Min(Math.Min(corner1.Y, corner2.Y), Math.Min(corner3.Y, corner4.Y));
		double num3 = Math.Max(Math.Max(corner1.X, corner2.X), Math.Max(corner3.X, corner4.X));
		double num4 = Math.Max(Math.Max(corner1.Y, corner2.Y), Math.Max(corner3.Y, corner4.Y));
		this.Location = new Vector2(num, num2);
		this.Width = num3 - num;
		this.Height = num4 - num2;
		if (this.Kind == LinkType.GoTo)
		{
			this.GoToPoint = this.GoToPoint.Rotate(angle, pivot);
		}
	}

	/// <summary>
	/// Hyperlinks take no style and add no points to the shared point arrays.
	/// </summary>
	public override void InitStyle(BoundingBox2 bounds)
	{
	}

	public override void Collect(ref List<Vector2> totalPointArray, ref List<int> intPointArray, BoundingBox2 bounds)
	{
	}

	/// <summary>
	/// For GoTo links, Target is rewritten in place from its first part plus the current jump
	/// point, so moves, scales and rotations reach the output. Calling this method therefore
	/// changes the object's state.
	/// </summary>
	public override XElement toXml(bool save = false, int decimals = 5)
	{
		string format = ElementBase.HashPrefix(decimals);
		if (this.Kind == LinkType.GoTo)
		{
			string[] array = this.Target.Split(new char[1] { '/' });
			this.Target = array[0] + "/" + this.GoToPoint.X.ToString(format, Cultures.Numbers) + "/" + this.GoToPoint.Y.ToString(format, Cultures.Numbers);
		}
		XElement val = new XElement("link");
		val.Add(new XAttribute("pos", this.Location.ToString(format)));
		val.Add(new XAttribute("width", this.Width.ToString(format, Cultures.Numbers)));
		val.Add(new XAttribute("height", this.Height.ToString(format, Cultures.Numbers)));
		val.Add(new XAttribute("type", this.Kind.ToString()));
		val.Add(new XAttribute("target", this.Target));
		return val;
	}

	public override bool HasContent()
	{
		return true;
	}

	public enum LinkType
	{
		Unsupported = 0,
		URI = 1,
		GoTo = 2,
		Launch = 3,
		EmbeddedGoTo = 4,
		RemoteGoTo = 5
	}
}
