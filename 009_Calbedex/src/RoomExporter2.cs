/*
 * Exports Revit rooms and areas to an IDocumentExporter as labelled parameter lists plus geometry,
 * either as downward-facing floor triangles or as boundary outlines. ExportRooms and ExportAreas
 * choose the geometry path from the exporter's mode. GetFloorTriangles and
 * GetProjectedBoundaryLoops both move Revit points into the writer's frame in the same way. They
 * convert feet to meters, reorder (X, Y, Z) to (Y, Z, X), subtract writer.Origin and then take dot
 * products with BasisX and BasisY. Boundary loops are built by tessellating each boundary segment
 * and trimming adjacent segments against each other at their corners.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

internal sealed partial class RoomExporter2
{
	/// <summary>
	/// Only the first element in the Rooms category is read, so the result is that room's non-null
	/// parameters, or an empty list when the document has no rooms.
	/// </summary>
	public List<Parameter> CollectFirstElementParameters(Document document)
	{
		List<Parameter> parameters = new List<Parameter>();
		FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
		filteredElementCollector.OfCategory(BuiltInCategory.OST_Rooms);
		if (!filteredElementCollector.Any<Element>())
		{
			return parameters;
		}
		Element element = filteredElementCollector.FirstOrDefault<Element>();
		if (element == null)
		{
			return parameters;
		}
		foreach (object obj in element.Parameters)
		{
			Parameter item = (Parameter)obj;
			if (item != null)
			{
				parameters.Add(item);
			}
		}
		return parameters;
	}

	/// <summary>
	/// Each pair holds a room's UniqueId and its level's UniqueId, and rooms without a level are
	/// skipped. Any exception, including a failed Room cast, yields an empty list rather than a
	/// partial one.
	/// </summary>
	public List<Tuple<string, string>> CollectRoomLevelIds(Document document)
	{
		List<Tuple<string, string>> result;
		try
		{
			List<Tuple<string, string>> list = new List<Tuple<string, string>>();
			FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
			filteredElementCollector.OfCategory(BuiltInCategory.OST_Rooms);
			if (filteredElementCollector.Any<Element>())
			{
				list = (from element in filteredElementCollector
				where ((Room)element).Level != null
				select new Tuple<string, string>(element.UniqueId, ((Room)element).Level.UniqueId)).ToList<Tuple<string, string>>();
				result = list;
			}
			else
			{
				result = list;
			}
		}
		catch (Exception)
		{
			result = new List<Tuple<string, string>>();
		}
		return result;
	}

	private static void ExportRooms(Document document, RangeXmlWriter writer, IDocumentExporter exporter, string suffix, IEnumerable<Element> elements)
	{
		using (IEnumerator<Element> enumerator = elements.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				object obj = enumerator.Current;
				Room room = obj as Room;
				if (room != null)
				{
					// The linear conversion is applied twice, which squares a linear factor as the
					// area in square feet needs.
					double num2 = UnitConversion.FeetToMeters(UnitConversion.FeetToMeters(room.Area));
					// A zero-area room gets no sheet; only SetOutputPath is called, with the room
					// name and suffix.
					if (num2 == 0.0)
					{
						exporter.SetOutputPath(StringTable.kjf(1874120060) + room.Name + suffix);
					}
					else
					{
						List<LabelPair> list = new List<LabelPair>();
						list.Add(new LabelPair(StringTable.kjf(1874119959), room.Name));
						list.Add(new LabelPair(StringTable.kjf(1874119948), room.Number));
						list.Add(exporter.AddValue(StringTable.kjf(1874119999), num2));
						List<StringTuple> list2 = CollectParameters(room, exporter.GetProperties());
						switch (exporter.GetFirstOptions())
						{
						case AreaMode.Triangulated:
						{
							double value;
							double value2;
							// viewPlan is null here, so the floor comes from
							// SpatialElementGeometryCalculator rather than view geometry.
							List<ItemSlotHolder> list3 = GetFloorTriangles(document, null, room, writer, exporter, out value, out value2);
							exporter.ExportSheet(room.UniqueId, list, list2, list3, num2, value, value2);
							break;
						}
						case AreaMode.Outline:
						{
							List<List<Vector2>> list4 = GetProjectedBoundaryLoops(room, writer);
							exporter.ExportSheet(room.UniqueId, list, list2, list4, num2);
							break;
						}
						default:
							throw new NotImplementedException();
						}
					}
				}
			}
		}
	}

	private static void ExportAreas(Document document, IDocumentExporter exporter, string suffix, RangeXmlWriter writer, IEnumerable<Element> elements, ViewPlan viewPlan)
	{
		using (IEnumerator<Element> enumerator = elements.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				object obj = enumerator.Current;
				Area area = obj as Area;
				if (area != null)
				{
					// The zero test runs on the raw Revit area, and the Outline branch also passes
					// the unconverted area to ExportLayers.
					if (area.Area == 0.0)
					{
						exporter.SetOutputPath(StringTable.kjf(1874119988) + area.Name + suffix);
					}
					else
					{
						List<StringTuple> list = CollectParameters(area, exporter.GetProperties());
						AreaMode areaMode = exporter.GetSecondOptions();
						if (areaMode != AreaMode.Triangulated)
						{
							if (areaMode != AreaMode.Outline)
							{
								throw new NotImplementedException();
							}
							List<List<Vector2>> list2 = GetProjectedBoundaryLoops(area, writer);
							bool flag = false;
							// If any collected parameter with the fixed name has the fixed value,
							// the area goes to ExportGroups; otherwise it goes to ExportLayers.
							List<StringTuple> source = (from item in list
							where item.Part1 == StringTable.kjf(1874120012)
							select item).ToList<StringTuple>();
							if (source.Any<StringTuple>() && source.Select((StringTuple key) => key.Part2).Contains(StringTable.kjf(1874119881)))
							{
								exporter.ExportGroups(area.UniqueId, list, list2);
								flag = true;
							}
							if (!flag)
							{
								exporter.ExportLayers(area.UniqueId, list, list2, area.Area);
							}
						}
						else
						{
							double value;
							double value2;
							// The height range is computed but not passed on for areas.
							List<ItemSlotHolder> list3 = GetFloorTriangles(document, viewPlan, area, writer, exporter, out value, out value2);
							exporter.ExportLayers(area.UniqueId, list, list3);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Appends the triangles whose normal points straight down, with Z below -0.99, as 2D slots in
	/// the writer's frame. minZ and maxZ are widened by every triangle, selected or not, and stay
	/// in feet. reverseWinding swaps vertices 1 and 2 only for the normal test, which flips which
	/// faces count as downward. The stored slots always keep the mesh's own vertex order.
	/// </summary>
	private static void CollectDownwardTriangles(Solid solid, RangeXmlWriter writer, List<ItemSlotHolder> triangles, ref double minZ, ref double maxZ, bool reverseWinding)
	{
		foreach (object obj in solid.Faces)
		{
			Face face = (Face)obj;
			Mesh mesh = face.Triangulate();
			if (mesh == null)
			{
				// A face that fails to triangulate ends the scan of all remaining faces, not just
				// that face.
				break;
			}
			for (int i = 0; i < mesh.NumTriangles; i++)
			{
				MeshTriangle meshTriangle = mesh.get_Triangle(i);
				XYZ xyz;
				XYZ xyz2;
				XYZ xyz3;
				if (reverseWinding)
				{
					xyz = meshTriangle.get_Vertex(0);
					xyz2 = meshTriangle.get_Vertex(2);
					xyz3 = meshTriangle.get_Vertex(1);
				}
				else
				{
					xyz = meshTriangle.get_Vertex(0);
					xyz2 = meshTriangle.get_Vertex(1);
					xyz3 = meshTriangle.get_Vertex(2);
				}
				minZ = Math.Min(minZ, Math.Min(xyz.Z, Math.Min(xyz2.Z, xyz3.Z)));
				maxZ = Math.Max(maxZ, Math.Max(xyz.Z, Math.Max(xyz2.Z, xyz3.Z)));
				XYZ xyz4 = (xyz2 - xyz).CrossProduct(xyz3 - xyz).Normalize();
				if (xyz4.Z < -0.99)
				{
					ItemSlotHolder itemSlotHolder = new ItemSlotHolder();
					for (int j = 0; j < 3; j++)
					{
						XYZ xyz5 = UnitConversion.FeetToMeters(meshTriangle.get_Vertex(j));
						// The reorder puts Revit's vertical Z into the second component, which is
						// why heights are later offset by Origin.Y.
						xyz5 = new XYZ(xyz5.Y, xyz5.Z, xyz5.X);
						xyz5 -= writer.Origin;
						itemSlotHolder.Slots[j].Width = writer.BasisX.DotProduct(xyz5);
						itemSlotHolder.Slots[j].Height = writer.BasisY.DotProduct(xyz5);
					}
					triangles.Add(itemSlotHolder);
				}
			}
		}
	}

	private static List<ItemSlotHolder> GetFloorTriangles(Document document, ViewPlan viewPlan, SpatialElement spatialElement, RangeXmlWriter writer, IDocumentExporter exporter, out double minHeight, out double maxHeight)
	{
		// The heights start at ±float.MaxValue so the first triangle sets both bounds. If no
		// triangle is seen, these extremes are what get converted.
		minHeight = 3.4028234663852886E+38;
		maxHeight = -3.4028234663852886E+38;
		List<ItemSlotHolder> list = new List<ItemSlotHolder>();
		try
		{
			if (viewPlan == null)
			{
				Solid solid = new SpatialElementGeometryCalculator(document).CalculateSpatialElementGeometry(spatialElement).GetGeometry();
				CollectDownwardTriangles(solid, writer, list, ref minHeight, ref maxHeight, false);
			}
			else
			{
				Options options = new Options
				{
					ComputeReferences = true,
					IncludeNonVisibleObjects = true,
					View = viewPlan
				};
				foreach (object obj in spatialElement.get_Geometry(options))
				{
					GeometryObject geometryObject = (GeometryObject)obj;
					if (geometryObject is Solid)
					{
						// Solids from view geometry are scanned with reversed winding, unlike the
						// calculator solid above.
						CollectDownwardTriangles(geometryObject as Solid, writer, list, ref minHeight, ref maxHeight, true);
					}
				}
			}
			minHeight = UnitConversion.FeetToMeters(minHeight) - writer.Origin.Y;
			maxHeight = UnitConversion.FeetToMeters(maxHeight) - writer.Origin.Y;
		}
		catch (Autodesk.Revit.Exceptions.ArgumentException)
		{
		}
		catch (Exception)
		{
			exporter.SetOutputPath(StringTable.kjf(1874119838) + spatialElement.Name);
		}
		return list;
	}

	/// <summary>
	/// Returns one 3D point list per boundary loop. Each segment is trimmed against its neighbours
	/// and then contributes its points minus the last, because the next segment starts at that
	/// corner.
	/// </summary>
	private static List<List<XYZ>> GetBoundaryLoops(SpatialElement spatialElement)
	{
		List<List<XYZ>> list = new List<List<XYZ>>();
		IList<BoundarySegment> list2 = null;
		SpatialElementBoundaryOptions boundaryOptions = new SpatialElementBoundaryOptions();
		boundaryOptions.StoreFreeBoundaryFaces = false;
		foreach (IList<BoundarySegment> list3 in spatialElement.GetBoundarySegments(boundaryOptions))
		{
			list2 = list3;
			List<XYZ> list4 = new List<XYZ>();
			// Seeds previous and current with the last two segments so the first segment of the
			// pass is next. For four segments, previous is 2 and current is 3. The wrap handles a
			// single-segment loop, where both indices become 0.
			int i = list2.Count - 2;
			if (i < 0)
			{
				i += list2.Count;
			}
			int j = list2.Count - 1;
			if (j < 0)
			{
				j += list2.Count;
			}
			IList<XYZ> list5 = GetSegmentCurve(list2[i]).Tessellate();
			IList<XYZ> list6 = GetSegmentCurve(list2[j]).Tessellate();
			foreach (BoundarySegment segment in list2)
			{
				IList<XYZ> list7 = GetSegmentCurve(segment).Tessellate();
				if (list7.Count >= 2 && list6.Count >= 2 && list7.Count >= 2)
				{
					// TrimCorners edits the tessellated lists in place. After the shift, the
					// trimmed current list becomes previous, so the next corner uses the already
					// adjusted points.
					TrimCorners(list5, list6, list7, Winding.CounterClockwise);
					if (GetSegmentCurve(segment).IsBound)
					{
						for (int k = 0; k < list6.Count - 1; k++)
						{
							list4.Add(list6[k]);
						}
						list5 = list6;
						list6 = list7;
					}
				}
			}
			list.Add(list4);
		}
		return list;
	}

	private static Curve GetSegmentCurve(BoundarySegment segment)
	{
		BoundarySegment boundarySegment = segment;
		return boundarySegment.GetCurve();
	}

	private static List<List<Vector2>> GetProjectedBoundaryLoops(SpatialElement spatialElement, RangeXmlWriter writer)
	{
		List<List<XYZ>> list2 = GetBoundaryLoops(spatialElement);
		List<List<Vector2>> list3 = new List<List<Vector2>>();
		using (List<List<XYZ>>.Enumerator enumerator = list2.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				List<XYZ> list4 = enumerator.Current;
				List<Vector2> list5 = new List<Vector2>();
				foreach (XYZ xyz in list4)
				{
					XYZ xyz2 = UnitConversion.FeetToMeters(xyz);
					// Same axis reorder and projection as the floor triangles, so outlines and
					// triangles share one 2D frame.
					xyz2 = new XYZ(xyz2.Y, xyz2.Z, xyz2.X);
					xyz2 -= writer.Origin;
					double x = writer.BasisX.DotProduct(xyz2);
					double y = writer.BasisY.DotProduct(xyz2);
					list5.Add(new Vector2(x, y));
				}
				list3.Add(list5);
			}
		}
		return list3;
	}

	/// <summary>
	/// With a null filter, every parameter is kept. Otherwise only filter keys and three fixed
	/// names pass. Parameters without a value or a display string are dropped.
	/// </summary>
	private static List<StringTuple> CollectParameters(Element element, Dictionary<string, object> filter)
	{
		List<StringTuple> list = new List<StringTuple>();
		foreach (object obj in element.Parameters)
		{
			Parameter parameter = (Parameter)obj;
			string name = parameter.Definition.Name;
			if (filter != null)
			{
				if (!filter.ContainsKey(name) && name != StringTable.kjf(1874120012) && name != StringTable.kjf(1874119959) && name != StringTable.kjf(1874119948))
				{
					continue;
				}
			}
			if (parameter.HasValue)
			{
				string value = RevitDocumentHelpers.GetParameterDisplayValue(parameter, element.Document);
				if (value != null)
				{
					string value2 = null;
					try
					{
						// Element ids and strings never get a unit. A unit that is DUT_UNDEFINED,
						// or a lookup that throws, leaves the unit null while the value is still
						// added.
						if (parameter.StorageType != StorageType.ElementId && parameter.StorageType != StorageType.String && UnitUtils.IsUnit(parameter.GetUnitTypeId()))
						{
							UnitHelper.DisplayUnitType displayUnitType = UnitHelper.ParseCatalogString(UnitUtils.GetTypeCatalogStringForUnit(parameter.GetUnitTypeId()));
							value2 = ((displayUnitType != UnitHelper.DisplayUnitType.DUT_UNDEFINED) ? displayUnitType.ToString() : null);
						}
					}
					catch (Exception)
					{
					}
					list.Add(new StringTuple(name, value, value2, parameter.StorageType.ToString()));
				}
			}
		}
		return list;
	}

	public static string SanitizeXmlText(string text)
	{
		if (text == null)
		{
			return null;
		}
		// After one fixed substring is removed, XmlConvert.VerifyXmlChars returns the text
		// unchanged or throws XmlException on an invalid XML character.
		text = text.Replace(StringTable.kjf(1874119858), string.Empty);
		return XmlConvert.VerifyXmlChars(text);
	}

	private enum Winding { CounterClockwise }

	/// <summary>
	/// Fixes the corners of current in XY: its first edge is intersected with the last edge of
	/// previous, and its last edge with the first edge of next. A hit moves the endpoint to the
	/// intersection, taking Z from the earlier point. A missed start inserts previous's end point
	/// to bridge the gap, while a missed end leaves the list as it is. Each list needs at least two
	/// points.
	/// </summary>
	private static void TrimCorners(IList<XYZ> previous, IList<XYZ> current, IList<XYZ> next, Winding winding)
	{
		if (winding != Winding.CounterClockwise)
		{
			throw new NotImplementedException();
		}
		XYZ xyz = previous[previous.Count - 2];
		XYZ xyz2 = previous[previous.Count - 1];
		XYZ xyz3 = current[0];
		XYZ xyz4 = current[1];
		Vector2? intersection = Geometry2D.SegmentIntersection(new Vector2(xyz.X, xyz.Y), new Vector2(xyz2.X, xyz2.Y), new Vector2(xyz3.X, xyz3.Y), new Vector2(xyz4.X, xyz4.Y));
		if (intersection == null)
		{
			current.Insert(0, xyz2);
		}
		else
		{
			current[0] = new XYZ(intersection.Value.X, intersection.Value.Y, xyz.Z);
		}
		xyz = current[current.Count - 2];
		xyz2 = current[current.Count - 1];
		xyz3 = next[0];
		xyz4 = next[1];
		intersection = Geometry2D.SegmentIntersection(new Vector2(xyz.X, xyz.Y), new Vector2(xyz2.X, xyz2.Y), new Vector2(xyz3.X, xyz3.Y), new Vector2(xyz4.X, xyz4.Y));
		if (intersection == null)
		{
			return;
		}
		current[current.Count - 1] = new XYZ(intersection.Value.X, intersection.Value.Y, xyz.Z);
	}
}
