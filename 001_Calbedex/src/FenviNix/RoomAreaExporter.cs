/*
 * Turns Revit areas and rooms into flat plan geometry plus parameter lists and passes them to an
 * IRoomExporter; the nested RoomReportWriter gathers what it receives into a "Rooms" XML document
 * and saves it. ExportAreas walks the elements and, depending on the exporter's target mode,
 * either triangulates the plan faces (GetPlanTriangles) or traces boundary loops
 * (GetBoundaryLoops). Both paths convert feet to metres, reorder each point to (Y, Z, X), subtract
 * the viewport origin, add the elevation offset and project onto the viewport's U/V axes. The
 * shared SpatialElementGeometryCalculator must be created by Initialize before room geometry is
 * read, and Release disposes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using System.Xml;
using System.Xml.Linq;
using Revit.IFC.Export.Utility;

namespace FenviNix
{
    public sealed partial class RoomAreaExporter {
        /// <summary>
        /// Shared by all calls; stays null until Initialize runs and is read only by
        /// GetPlanTriangles, for rooms whose ClosedShell is null.
        /// </summary>
        private static SpatialElementGeometryCalculator geometryCalculator;
        /// <summary>
        /// Binds the calculator to one document, so it must be called before any room without a
        /// closed shell is exported from that document.
        /// </summary>
        public static void Initialize(Document document) {
            geometryCalculator = new SpatialElementGeometryCalculator(document);
        }
		/// <summary>
		/// Disposes the calculator and clears the field; a second call finds null and does nothing.
		/// </summary>
		public static void Release() {
			if (geometryCalculator != null) {
				geometryCalculator.Dispose();
				geometryCalculator = null;
			}
		}
				
		/// <summary>
		/// Skips every element that is not an Area, logs and skips zero-size areas, then sends each
		/// remaining area to the exporter in the shape its GetTarget mode asks for; viewPlan and
		/// the viewport determine the 2D projection.
		/// </summary>
		private static void ExportAreas(Document document, IRoomExporter exporter, string messageSuffix, ExtentManifestWriter viewport, IEnumerable<Element> elements, ViewPlan viewPlan, XYZ elevationOffset) {
            Area area = null;
            foreach (Element element in elements) {
                area = element as Area;
				if (area == null) {
					continue;
				}
                // Only an area of exactly zero (or a subnormal value) falls under double.Epsilon,
                // so tiny but real areas are still exported.
                if (Math.Abs(area.Area) < double.Epsilon) {
                    // Ignoring this area: Area=0
                    exporter.SetOutputPath("Ignoring Area '" + area.Name + messageSuffix);
                    continue;
                }
				
                // The exporter's property dictionary acts as a name filter; a null dictionary
                // keeps every parameter.
                List<ParameterMapping> list = GetParameters(area, exporter.GetProperties());
				
                ExportMode exportMode = exporter.GetTarget();
				
				switch (exportMode) {
					case ExportMode.ByAssociatedLevel:
					{
						double minZ;
						double maxZ;
						double z;
						// The Z range returned here is not used further in this branch; only the
						// triangles are passed on.
						List<SlotHolder2> perimeterPoints = GetPlanTriangles(document, viewPlan, area, viewport, elevationOffset, exporter, out minZ, out maxZ);
						Level level = area.Level;
						
						// First throws InvalidOperationException when no mapping carries
						// ROOM_AREA, which ends the whole loop; the string parsed is the
						// parameter's display text.
						string levelHeightOffset = list.First((ParameterMapping X) => X.BuiltInId == BuiltInParameter.ROOM_AREA).Name;
						// double.TryParse uses the current culture, so display text carrying a
						// unit or a different decimal separator fails to parse and only a warning
						// is logged.
						if (!double.TryParse(levelHeightOffset, out z))	{
							FileLogger.Warn("Unable to parse area height offset '" + viewPlan.Name + "': " + levelHeightOffset + ".", null);
						} else if (!IsAreaConsistent(perimeterPoints, z)) {
							FileLogger.Warn("Overlapping geometry in " + viewPlan.Name + " at " + area.Name, null);
						}
						
						// The level's project elevation is converted to metres and passed as the
						// elevation argument, next to the level id as a long.
						exporter.WriteRoomArea(
							area.UniqueId, area.Name
							, ElementIdExtensions.ToLong(level.Id), GeometryConversion.ConvertFeetToMetres(level.ProjectElevation)
							, list
							, perimeterPoints
						); 
						break;
					}
					case ExportMode.ByOuterBoundary:
					{
						// Boundary loops are projected with the same transform as triangles, but
						// area.Area is passed in Revit's internal units.
						List<List<Point2D>> perimeter = GetBoundaryLoops(area, viewport, elevationOffset);
						
						exporter.ExportGroupWithSheets(area.UniqueId, list, perimeter, area.Area);
						break;
					}
					default:
					{
						// Any other mode throws and stops the loop, so later elements are not
						// exported.
						throw new NotSupportedException();
					}
				}
			}
		}
		
        /// <summary>
        /// Adds up the signed triangle areas, scales the sum by 1000 and accepts it when it lies
        /// within 5 of the expected value; for example, a sum of 0.0125 gives 12.5, which passes
        /// for any expected value between 7.5 and 17.5. Triangles with opposite winding cancel each
        /// other out.
        /// </summary>
        private static bool IsAreaConsistent(List<SlotHolder2> points, double expectedArea) {
            List<SlotHolder2> triangles = points;
			return Math.Abs(triangles.Select(GetSignedArea).Sum() * 1000.0 - expectedArea) < 5.0;
        }
		
        /// <summary>
        /// Determinant form of a triangle's area: (0,0),(1,0),(0,1) gives
        /// 0.5*(0*(0-1)+1*(1-0)+0*(0-0)) = 0.5, and the same points in reverse order give -0.5.
        /// Slots must hold at least three points.
        /// </summary>
        private static double GetSignedArea(SlotHolder2 triangle) {
            Coordinate2D pt1 = triangle.Slots[0];
            Coordinate2D pt2 = triangle.Slots[1];
            Coordinate2D pt3 = triangle.Slots[2];
            
            return 0.5 * (pt1.X * (pt2.Y - pt3.Y) + pt2.X * (pt3.Y - pt1.Y) + pt3.X * (pt1.Y - pt2.Y));
        }
		
        /// <summary>
        /// Triangulates every face of the solid and widens minZ/maxZ with the raw vertices of every
        /// triangle, in feet and before any filtering. It then keeps only triangles whose normal
        /// points almost straight down. With flipWinding, vertices 1 and 2 are swapped for the
        /// normal test only, so upward-facing triangles are kept instead.
        /// </summary>
        private static void AddHorizontalTriangles(Solid solid, ExtentManifestWriter viewport, List<SlotHolder2> triangles, ref double minZ, ref double maxZ, bool flipWinding, XYZ elevationOffset) {
            Mesh mesh = null;
            foreach (object face in solid.Faces) {
                Mesh mesh2 = ((Face)face).Triangulate();
                mesh = mesh2;
                if (mesh != null) {
					MeshTriangle meshTriangle;
					for (int i = 0; i < mesh.NumTriangles; i++) {
						meshTriangle = mesh.get_Triangle(i);
						XYZ vertex0 = meshTriangle.get_Vertex(0);
						XYZ vertex2;
						XYZ vertex3;
						if (flipWinding) {
							vertex2 = meshTriangle.get_Vertex(2);
							vertex3 = meshTriangle.get_Vertex(1);
						} else {
							vertex2 = meshTriangle.get_Vertex(1);
							vertex3 = meshTriangle.get_Vertex(2);
						}

						minZ = Math.Min(minZ, Math.Min(vertex0.Z, Math.Min(vertex2.Z, vertex3.Z)));
						maxZ = Math.Max(maxZ, Math.Max(vertex0.Z, Math.Max(vertex2.Z, vertex3.Z)));

						// Filter out faces that are not (almost) horizontal
						if (!((vertex2 - vertex0).CrossProduct(vertex3 - vertex0).Normalize().Z < -0.99)) {
							continue;
						}

						// Vertices are copied in the mesh's own order, so flipWinding changes
						// which triangles are kept but not the winding that is stored.
						SlotHolder2 d = new SlotHolder2();
						for (int j = 0; j < 3; j++) {
							XYZ xyz = GeometryConversion.ConvertFeetToMetres(meshTriangle.get_Vertex(j));

							// Use the coordinate system where the Z axis is the up axis (a.k.a Calbedex up axis) instead of Revit.
							// To the Revit user, it makes no difference which coordinate system is used.
							// The coordinate system change is applied this way to avoid left/right hand problems.
							xyz = new XYZ(xyz.Y, xyz.Z, xyz.X);

							// Offset the point in relation to the view origo 
							xyz -= viewport.Origin;

							// We need to add the elevation offset (from the level) to the point
							xyz += elevationOffset;

							// Project the point onto the view plane
							d.Slots[j].X = viewport.AxisU.DotProduct(xyz);
							// After the axis reorder, the view's U and V axes carry the plan
							// position; the up component drops out unless an axis has a Y part.
							d.Slots[j].Y = viewport.AxisV.DotProduct(xyz);
						}
						triangles.Add(d);
					}
				}
            }
        }
		
        /// <summary>
        /// Uses the same projection as AddHorizontalTriangles but keeps every triangle of every
        /// face and does not track a Z range.
        /// </summary>
        private static void AddTriangles(Solid solid, ExtentManifestWriter viewport, List<SlotHolder2> triangles, bool flipWinding, XYZ elevationOffset) {
            Mesh mesh = null;
            foreach (object face in solid.Faces) {
                Mesh mesh2 = ((Face)face).Triangulate();
                mesh = mesh2;
                if (mesh != null) {
                    for (int i = 0; i < mesh.NumTriangles; i++) {
						MeshTriangle meshTriangle = mesh.get_Triangle(i);

						SlotHolder2 d = new SlotHolder2();
						for (int j = 0; j < 3; j++) {
							XYZ xyz = GeometryConversion.ConvertFeetToMetres(meshTriangle.get_Vertex(j));

							// Use the coordinate system where the Z axis is the up axis (a.k.a Calbedex up axis) instead of Revit.
							// To the Revit user, it makes no difference which coordinate system is used.
							// The coordinate system change is applied this way to avoid left/right hand problems.
							xyz = new XYZ(xyz.Y, xyz.Z, xyz.X);

							// Offset the point in relation to the view origo 
							xyz -= viewport.Origin;

							// We need to add the elevation offset (from the level) to the point
							xyz += elevationOffset;

							// Project the point onto the view plane
							d.Slots[j].X = viewport.AxisU.DotProduct(xyz);
							d.Slots[j].Y = viewport.AxisV.DotProduct(xyz);
						}
						triangles.Add(d);
					}
				}
			}
        }
		
        /// <summary>
        /// Returns projected plan triangles for a room or area and reports the Z range in metres,
        /// relative to the viewport origin. The ±float.MaxValue starting values act as sentinels:
        /// they only change when at least one triangle has been visited.
        /// </summary>
        private static List<SlotHolder2> GetPlanTriangles(Document document, ViewPlan viewPlan, SpatialElement element, ExtentManifestWriter viewport, XYZ elevationOffset, IRoomExporter exporter, out double minZ, out double maxZ) {
			minZ = float.MaxValue;
			maxZ = -float.MaxValue;

			List<SlotHolder2> result = new List<SlotHolder2>();
			Room room = element as Room;
			bool flag = false;
			try {
				if (room != null) {
					GeometryElement closedShell = room.ClosedShell;
					if (closedShell != null) {
						// The closed shell is split into separate solids first, and the horizontal
						// triangles of each solid are added to the same list.
						foreach (Solid current in GeometryUtil.GetSplitSolidMeshGeometry(closedShell, Transform.Identity).GetSolids()) {
							AddHorizontalTriangles(current, viewport, result, ref minZ, ref maxZ, false, elevationOffset);
						}
					} else {
						// Needs Initialize to have run; otherwise geometryCalculator is null and
						// the call throws, ending up in the general catch below.
						Solid roomSolid = geometryCalculator.CalculateSpatialElementGeometry(room).GetGeometry();
						AddHorizontalTriangles(roomSolid, viewport, result, ref minZ, ref maxZ, false, elevationOffset);
					}
					// Triangles were visited but none faced down: the view's own solids are used
					// instead, and the Z range from the mesh is kept.
					if (viewPlan != null && result.Count == 0 && minZ < float.MaxValue && maxZ > -float.MaxValue)
					{
						AddViewGeometry(viewPlan, room, viewport, elevationOffset, result);
					}
				} else {
					// Elements that are not rooms (such as areas) are read from the view's
					// geometry, taking the first solid that has faces.
					Options options = new Options
					{
						ComputeReferences = true, 
						IncludeNonVisibleObjects = true, 
						View = viewPlan			
					};
					GeometryElement geometry = element.get_Geometry(options);
					Solid solid;
					if (geometry == null) {
						solid = null;
					} else {
						solid = geometry.OfType<Solid>().FirstOrDefault((Solid X) => !X.Faces.IsEmpty);
					}
					Solid solid2 = solid;
					if (solid2 == null) {
						FileLogger.Warn("Invalid plan geometry for '" + element.Name + "'.", null);
						// This early return skips the conversion below, so minZ and maxZ keep
						// their feet-based sentinel values.
						return result;
					}
					AddHorizontalTriangles(solid2, viewport, result, ref minZ, ref maxZ, true, elevationOffset);
				}
				// Up is Y after the axis reorder, so the Y parts of the origin and offset are
				// used; for example, 10 ft gives 3.048 m, minus an origin Y of 1.0 plus an offset
				// Y of 0.5, which is 2.548.
				minZ = GeometryConversion.ConvertFeetToMetres(minZ) - viewport.Origin.Y + elevationOffset.Y;
				maxZ = GeometryConversion.ConvertFeetToMetres(maxZ) - viewport.Origin.Y + elevationOffset.Y;
            } catch (Autodesk.Revit.Exceptions.ArgumentException) {
            } catch (Autodesk.Revit.Exceptions.InvalidOperationException) {
				FileLogger.Warn("Invalid plan geometry for '" + element.Name + "'.", null);
				// Only this exception type triggers the fallback below; an ArgumentException is
				// ignored silently and keeps any triangles already added.
				flag = true;
            } catch (Exception ex) {
                exporter.SetOutputPath("Exception reading plan geometry '" + element.Name);
                FileLogger.Error("Exception reading plan geometry for '" + element.Name, ex);
            }
            
            // Fallback for rooms: the Z range comes from level elevation, base offset and
            // unbounded height instead of the mesh, and triangles come from the view geometry.
            if (flag && room != null && viewPlan != null) {
				try {	// Last try on getting mesh geometry
					double elevationBase = room.Level.Elevation + room.BaseOffset;
					// Values are still in feet here; for example, a level at 10 with base offset 0
					// and unbounded height 9 gives 19 before conversion.
					double num = elevationBase + room.UnboundedHeight;
					minZ = GeometryConversion.ConvertFeetToMetres(elevationBase) - viewport.Origin.Y + elevationOffset.Y;
					maxZ = GeometryConversion.ConvertFeetToMetres(num) - viewport.Origin.Y + elevationOffset.Y;
					AddViewGeometry(viewPlan, room, viewport, elevationOffset, result);
				}
				catch (Exception ex) {
					FileLogger.Error(ex.Message, ex);
					exporter.SetOutputPath("Exception reading plan geometry '" + element.Name);
				}
            }
            return result;
        }
		
        /// <summary>
        /// Collects the element's solids as drawn in the given plan view and adds every one of
        /// their triangles; other geometry objects are skipped.
        /// </summary>
        private static void AddViewGeometry(ViewPlan viewPlan, SpatialElement element, ExtentManifestWriter viewport, XYZ elevationOffset, List<SlotHolder2> triangles) {
            Options options = new Options
            {
                ComputeReferences = true,
                IncludeNonVisibleObjects = true,
                View = viewPlan
            };
            foreach (GeometryObject geometryObject in element.get_Geometry(options)) {
				Solid s = geometryObject as Solid;
				if (s == null) {
					continue;
				}
				
                AddTriangles(s as Solid, viewport, triangles, true, elevationOffset);
            }
        }
		
        /// <summary>
        /// Builds one closed point list per boundary loop that has at least three segments; shorter
        /// loops are dropped. Starting with the second-to-last and last segments lets the first
        /// join wrap around the loop's end. Each accepted segment is trimmed or extended in place
        /// to meet its neighbours, then all of the previous segment's points except its last (which
        /// equals the next segment's start) are appended.
        /// </summary>
        private static List<List<XYZ>> GetBoundaryLoops(SpatialElement element) {
			List<List<XYZ>> list = new List<List<XYZ>>();
			SpatialElementBoundaryOptions options = new SpatialElementBoundaryOptions();
			options.StoreFreeBoundaryFaces = false;
			IList<IList<BoundarySegment>> boundarySegments = element.GetBoundarySegments(options);
            foreach (IList<BoundarySegment> segment in boundarySegments) {
                if (segment.Count >= 3) {
					List<XYZ> list2 = new List<XYZ>();
					IList<XYZ> beforePrev = GetCurve(segment[segment.Count - 2]).Tessellate();
					IList<XYZ> prev = GetCurve(segment[segment.Count - 1]).Tessellate();
					for (int i = 0; i < segment.Count; i++) {
						IList<XYZ> next = GetCurve(segment[i]).Tessellate();
						// A tessellation with fewer than two points cannot form an edge for the
						// join, so that segment is skipped and prev does not advance.
						if (next.Count >= 2) {
							JoinSegments(beforePrev, prev, next, JoinMode.AddToJunction);
							// Only bound curves advance the window; an unbound curve leaves prev
							// and beforePrev unchanged.
							if (GetCurve(segment[i]).IsBound) {
								int j = 0;
								while (j < prev.Count - 1) {
									list2.Add(prev[j]);
									j++;
								}
								beforePrev = prev;
								prev = next;
							}
						}
					}
					list.Add(list2);
				}
			}
			return list;
        }

		/// <summary>
		/// Tessellate is called on a fresh curve each time, so edits made by JoinSegments live only
		/// in the list variables held by GetBoundaryLoops.
		/// </summary>
		private static Curve GetCurve(BoundarySegment boundarySegment) {
            BoundarySegment segment = boundarySegment;

            return segment.GetCurve();
        }
		
        /// <summary>
        /// Projects each loop with the same unit conversion, axis reorder, origin shift and U/V
        /// projection as the triangle path, keeping the loop order.
        /// </summary>
        private static List<List<Point2D>> GetBoundaryLoops(SpatialElement element, ExtentManifestWriter viewport, XYZ elevationOffset) {
            List<List<XYZ>> list = GetBoundaryLoops(element);
			List<List<Point2D>> list2 = new List<List<Point2D>>();
			using (List<List<XYZ>>.Enumerator enumerator = list.GetEnumerator()) {
				while (enumerator.MoveNext()) {
					List<XYZ> current = enumerator.Current;
					List<Point2D> list3 = new List<Point2D>();
					foreach (XYZ current2 in current) {
						XYZ xyz = GeometryConversion.ConvertFeetToMetres(current2);
						xyz = new XYZ(xyz.Y, xyz.Z, xyz.X);
						xyz -= viewport.Origin;
						xyz += elevationOffset;
						double u = viewport.AxisU.DotProduct(xyz);
						double v = viewport.AxisV.DotProduct(xyz);
						list3.Add(new Point2D(u, v));
					}
					list2.Add(list3);
				}
			}
			return list2;
        }
		
        /// <summary>
        /// Collects name, display value, unit and storage type for each parameter that has a value,
        /// sorted by parameter id. Entries not named in a non-null filter are skipped, as is the
        /// one named "ELEM_CATEGORY_PARAM". Only the first parameter seen with a given name is
        /// kept, so with two "Comments" parameters at ids 5 and 12, only id 5 survives.
        /// </summary>
        private static List<ParameterMapping> GetParameters(Element element, Dictionary<string, object> filter) {
			List<ParameterMapping> list = new List<ParameterMapping>();
			foreach (Parameter item in ParameterExtensions.SortedParameters(element.Parameters, (Parameter X) => ElementIdExtensions.ToLong(X.Id))) {
				string name;
				if (item.Definition != null) {
					name = item.Definition.Name;
					if (filter != null && !filter.ContainsKey(name)) {
						continue;
					}
					if (item.HasValue && !(name == "ELEM_CATEGORY_PARAM")) {
						string text = RevitElementHelpers.GetParameterDisplayValue(item, element.Document);
						if (text != null) {
							BuiltInParameter builtInParameter = BuiltInParameter.INVALID;
							InternalDefinition internalDefinition = item.Definition as InternalDefinition;
							if (internalDefinition != null) {
								builtInParameter = internalDefinition.BuiltInParameter;
							}
							string value = null;
							try {
								// A unit is recorded only for unit-bearing doubles; any exception
								// while reading it leaves the unit null and keeps the parameter.
								if (item.StorageType == StorageType.Double && RevitElementHelpers.IsUnitBearing(item)) {
									value = item.DisplayUnitType.ToString();
								}
							} catch (Exception) {
							}
							if (list.All((ParameterMapping X) => X.Group != name)) {
								list.Add(new ParameterMapping(name, text, value, item.StorageType.ToString(), builtInParameter));
							}
						}
					}
				}
			}
			return list;
		}
				
        /// <summary>
        /// Removes every "μ" and then checks the rest with XmlConvert.VerifyXmlChars, which throws
        /// if an invalid XML character remains; null passes through as null.
        /// </summary>
        public static string SanitizeXmlText(string text) {
			string result;
			if (text == null) {
				result = null;
			} else {
				text = text.Replace("μ", string.Empty);
				result = XmlConvert.VerifyXmlChars(text);
			}
			return result;
		}

        /// <summary>
        /// Works in X/Y only and edits previous in place. Its first point is moved to where the
        /// line through beforePrevious's last edge meets previous's first edge, or beforePrevious's
        /// end is inserted in front when no intersection is returned. Its last point is then moved
        /// to meet next's first edge, or left alone. Both lists need at least two points.
        /// </summary>
        private static void JoinSegments(IList<XYZ> beforePrevious, IList<XYZ> previous, IList<XYZ> next, JoinMode mode) {
			if (mode != JoinMode.AddToJunction) {
				throw new NotSupportedException();
			}
			XYZ start = beforePrevious[beforePrevious.Count - 2];
			XYZ end = beforePrevious[beforePrevious.Count - 1];
			XYZ first = previous[0];
			XYZ second = previous[1];
			Point2D? intersection = GeometryUtils.RayIntersectionPoint(new Point2D(start.X, start.Y), new Point2D(end.X, end.Y), new Point2D(first.X, first.Y), new Point2D(second.X, second.Y));
			if (!intersection.HasValue) {
				previous.Insert(0, end);
			} else {
				previous[0] = new XYZ(intersection.Value.X, intersection.Value.Y, start.Z);
			}
			start = previous[previous.Count - 2];
			end = previous[previous.Count - 1];
			first = next[0];
			second = next[1];
			intersection = GeometryUtils.RayIntersectionPoint(new Point2D(start.X, start.Y), new Point2D(end.X, end.Y), new Point2D(first.X, first.Y), new Point2D(second.X, second.Y));
			if (!intersection.HasValue) {
				return;
			}
			previous[previous.Count - 1] = new XYZ(intersection.Value.X, intersection.Value.Y, start.Z);
		}

        /// <summary>
        /// Adds a Parameter child for each parameter whose AsString gives non-empty text and whose
        /// name is not excluded; parameters without string text are skipped.
        /// </summary>
        private void AppendParameters(Element element, XElement target, string[] excludedNames) {
			foreach (Parameter parameter in element.Parameters) {
				string value;
				if (parameter.AsString() != null) {
					value = parameter.AsString();
				} else {
					value = string.Empty;
				}
				if (value == string.Empty) {
					continue;
				}
				if (!excludedNames.Contains(parameter.Definition.Name)) {
					XElement xElement = new XElement("Parameter");
					xElement.SetAttributeValue("Prm_Name", parameter.Definition.Name);
					xElement.SetAttributeValue("Prm_Val", value);
					target.Add(xElement);
				}
			}
		}
		
        /// <summary>
        /// Collects Room elements under a single "Rooms" root and writes them to disk only when
        /// Save is called; counts and a message log build up across calls.
        /// </summary>
        public sealed class RoomReportWriter : IRoomExporter {
            /// <summary>
            /// Running total of the areas passed to WriteRoom, exposed through GetScale.
            /// </summary>
            private double yOffset = 0.0;
			private XDocument document = new XDocument();
			private XElement root = new XElement("Rooms");
			/// <summary>
			/// Message log built by SetOutputPath, one message per line, and read back by GetLabel.
			/// </summary>
			private string log = string.Empty;
			/// <summary>
			/// RoomCount counts rooms added by WriteRoom, and entryCount counts entries added by
			/// WriteRoomArea.
			/// </summary>
			public int RoomCount;
			private int entryCount;
			private string outputDirectory;
			private string fileName;
			private string phaseName;
			private string designOptionName;
			private byte[] data;
			
			/// <summary>
			/// Maps a level id to the string written as Ref_LevelLuid; a missing id gives an empty
			/// attribute.
			/// </summary>
			private Dictionary<long, string> levelIds;
			
			/// <summary>
			/// The root is attached to the document here, so everything added to root later is part
			/// of the saved file.
			/// </summary>
			public RoomReportWriter(string outputDirectory, string fileName, byte[] data, string phaseName, Dictionary<long, string> levelIds, string designOptionName) {
				this.designOptionName = designOptionName;
				this.data = data;
				this.outputDirectory = outputDirectory;
				this.fileName = fileName;
				this.phaseName = phaseName;
				this.levelIds = levelIds;
				this.document.Add(this.root);
				this.SetLabel(string.Empty);
				this.RoomCount = 0;
				this.SetEntryCount(0);
			}
			
			public ExportMode GetSource() {
				return ExportMode.ByAssociatedLevel;
			}
			
			/// <summary>
			/// Returning ByAssociatedLevel makes ExportAreas take the triangle path and call
			/// WriteRoomArea.
			/// </summary>
			public ExportMode GetTarget() {
				return ExportMode.ByAssociatedLevel;
			}
			
            public Dictionary<string, object> GetProperties() {
                // Null means GetParameters keeps every parameter of the element.
                return null;
            }			

			public double GetScale() {
                return this.yOffset;
			}
			
			public void SetYOffset(double value) {
				this.yOffset = value;
			}
			
			public int GetEntryCount() {
                return this.entryCount;
			}
			
			public void SetEntryCount(int value) {
				this.entryCount = value;
			}
			
            public string GetLabel() {
                return this.log;
			}
			
			private void SetLabel(string value) {
				this.log = value;
			}
			
			/// <summary>
			/// XElement.SetAttributeValue removes the attribute when value is null.
			/// </summary>
			public void SetProperty(string name, string value) {
				this.root.SetAttributeValue(name, value);
			}
			
			/// <summary>
			/// Formats with four decimals in the invariant culture; 12.34567 becomes "12.3457".
			/// </summary>
			public StringPair2 AddValue(string name, double value) {
				string a2 = name;
				StringPair2 result = new StringPair2(a2, value.ToString("F4", CultureInfo.InvariantCulture));
				return result;
			}
			
            public void WriteEntry(string uniqueId, List<StringPair2> values, List<ParameterMapping> parameters, List<List<Point2D>> outline, double area) {
                throw new NotSupportedException();
            }

			/// <summary>
			/// Appends the message plus a newline; ExportAreas uses this to report skipped areas
			/// and read errors.
			/// </summary>
			public void SetOutputPath(string message) {
				SetLabel(this.GetLabel() + message + "\n");
			}
			
            /// <summary>
            /// Writes one Room element with its Z range, extra values, perimeter triangles and
            /// parameters, then adds area to the running total. Rooms without triangles, rooms in a
            /// phase other than phaseName, and rooms outside designOptionName are skipped. An
            /// exception during those checks is swallowed and the room is written anyway.
            /// </summary>
            public void WriteRoom(Room room, string uniqueId, List<StringPair2> values, List<ParameterMapping> parameters, List<SlotHolder2> triangles, double area, double minZ, double maxZ) {
				if (triangles.Count == 0) {
					return;
				}
				try {
					// A room whose phase parameter is missing or invalid passes this check.
					if (phaseName != null) {
						Parameter parameter = room.get_Parameter(BuiltInParameter.ROOM_PHASE);
						Phase phase;
						if (parameter != null && parameter.AsElementId() != ElementId.InvalidElementId) {
							phase = (room.Document.GetElement(parameter.AsElementId()) as Phase);
							if (phase != null && phase.Name != phaseName) {
								// Ignoring this room: Phase
								return;
							}
						}
					}
					// When a design option name is set, rooms with no design option are skipped.
					if (designOptionName != null) {
						if (room.DesignOption != null) {
							Parameter parameter2 = room.get_Parameter((BuiltInParameter)(-1013201));
							if (parameter2 != null && parameter2.AsElementId() == ElementId.InvalidElementId) {
								// Ignoring this room: Design Option
								return;
							}
							DesignOption designOption = room.Document.GetElement(parameter2.AsElementId()) as DesignOption;
							if (designOption != null && !designOption.Name.Equals(designOptionName)) {
								// Ignoring this room: Design Option
								return;
							}
						} else {
							// Ignoring this room: Design Option
							return;
						}
					}
				}
				catch (Exception) { }
				
				XElement xElement = new XElement("Room");
                xElement.SetAttributeValue("RoomLuid", uniqueId);
                xElement.SetAttributeValue("R_MinZ", minZ.ToString("F4", GeometryConversion.NumberFormat));
                xElement.SetAttributeValue("R_MaxZ", maxZ.ToString("F4", GeometryConversion.NumberFormat));
                foreach (StringPair2 current in values)
                {
                    string name = current.First;
                    string value = current.Second;
                    name = RevitElementHelpers.SanitizeXmlString(name);
                    value = RevitElementHelpers.SanitizeXmlString(value);
                    xElement.SetAttributeValue(name, value);
                }
                XElement content = this.CreatePerimeterElement(triangles);
                xElement.Add(content);
                // A mapping's Group is written as the name and its Name as the value, so
                // parameters with an empty value are left out.
                foreach (ParameterMapping current2 in from X in parameters
                                         where X.Name != null && X.Name.Length > 0
                                         select X)
                {
                    XElement xElement2 = new XElement("Parameter");
                    string value2 = RevitElementHelpers.SanitizeXmlString(current2.Group);
                    xElement2.SetAttributeValue("Prm_Name", value2);
                    string value3 = RevitElementHelpers.SanitizeXmlString(current2.Name);
                    xElement2.SetAttributeValue("Prm_Val", value3);
                    if (current2.Description != null)
                    {
                        string value4 = RevitElementHelpers.SanitizeXmlString(current2.Description);
                        xElement2.SetAttributeValue("Prm_Unit", value4);
                    }
                    xElement.Add(xElement2);
                }
                this.root.Add(xElement);
                // The area is summed in whatever units the caller passes.
                this.SetYOffset(this.GetScale() + area);
                this.RoomCount++;
			}
			
            /// <summary>
            /// Packs every triangle vertex as "u v;" with four invariant decimals;
            /// (0,0),(1,0),(0,1) gives "0.0000 0.0000;1.0000 0.0000;0.0000 1.0000;".
            /// </summary>
            private XElement CreatePerimeterElement(List<SlotHolder2> triangles) {
				SlotHolder2 triangle = default(SlotHolder2);
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                foreach (SlotHolder2 current in triangles)
                {
                    triangle = current;
                    for (int i = 0; i < 3; i++)
                    {
                        double u = triangle.Slots[i].X;
                        double v = triangle.Slots[i].Y;
                        stringBuilder.Append(u.ToString("F4", CultureInfo.InvariantCulture) + " " + v.ToString("F4", CultureInfo.InvariantCulture) + ";");
                    }
                }
                XElement xElement = new XElement("Perimeter");
                xElement.SetAttributeValue("Per", stringBuilder.ToString());
                return xElement;
            }

			/// <summary>
			/// Does nothing, so the ByOuterBoundary path writes nothing through this writer.
			/// </summary>
			public void ExportGroupWithSheets(string uniqueId, List<ParameterMapping> parameters, List<List<Point2D>> outline, double area) {
			}
			
            /// <summary>
            /// The elevation argument is written to the RoomArea attribute. When there are no
            /// triangles, the element is built but never added to root, and entryCount does not
            /// change.
            /// </summary>
            public void WriteRoomArea(string uniqueId, string name, long levelId, double elevation, List<ParameterMapping> parameters, List<SlotHolder2> triangles) {
                string value;
                if (!levelIds.TryGetValue(levelId, out value) || value == null) {
                    value = string.Empty;
                }
                XElement xElement = new XElement("Room");
                xElement.SetAttributeValue("RoomLuid", uniqueId);
                xElement.SetAttributeValue("Ref_LevelLuid", value);
                xElement.SetAttributeValue("RoomArea", elevation.ToString("F4", GeometryConversion.NumberFormat));
                xElement.SetAttributeValue("Prm_Name", RevitElementHelpers.SanitizeXmlString(name));
                if (triangles.Count == 0)
                {
                    return;
                }
                XElement content = this.CreatePerimeterElement(triangles);
                xElement.Add(content);
                this.root.Add(xElement);
                this.SetEntryCount(this.GetEntryCount() + 1);
            }

            /// <summary>
            /// XDocument.Save throws if outputDirectory does not exist; the returned SaveResult
            /// carries the file name and a count of 1.
            /// </summary>
            public SaveResult Save()
            {
                this.document.Save(Path.Combine(this.outputDirectory, this.fileName));
                SaveResult result = new SaveResult(this.fileName, 1);
                return result;
            }		
		}		
	}
}
