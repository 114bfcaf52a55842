/*
 * Exports a Revit document's visible 3D geometry as a zip package that holds one XML description
 * and one or more binary buffer parts. ExportToZip sets up geometry options, an XML root and a
 * WriterPool, then calls CollectGeometry. CollectGeometry writes info-only elements as parameter
 * nodes and tessellates the rest through AddGeometry, AddSolid and AddMesh into MeshBatch objects
 * keyed by render style, shininess, smoothness and sidedness. Each batch then has its vertices
 * welded, and WriteBatch writes them into the pool's memory streams through WriteAccessor and
 * WriteIndices. WriteBufferViews adds one node per stream, and WritePackage zips everything. The
 * fields mirrorZ, view and progressReporter are set per export and read by the helpers, while
 * material warnings accumulate across batches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Linq;
using Autodesk.Revit.DB;

public sealed class GeometryExporter
{
	/// <summary>
	/// When set, WriteBatch negates the Z value it writes and swaps two indices of every triangle,
	/// so triangle winding stays consistent with the flipped axis.
	/// </summary>
	private bool mirrorZ;
	/// <summary>
	/// Null means a whole-document export. IsHiddenByStyle consults it for per-view category
	/// hiding.
	/// </summary>
	private View? view;
	/// <summary>
	/// When non-null, AddMesh records one code per emitted triangle in the batch's EdgeIndices, and
	/// WriteBatch writes that list as an extra index accessor.
	/// </summary>
	public CategoryIdMapper elementIdResolver;
	/// <summary>
	/// May be null. AddSolid calls Record for solids that produced triangles, and AddGeometry calls
	/// Invalidate for elements that carry meshes or other non-solid geometry.
	/// </summary>
	public CylinderKeyCache progressReporter;
	/// <summary>
	/// Created lazily by GetWarningText. It grows by one formatted message per material whose
	/// colour arithmetic threw.
	/// </summary>
	private string warningText;
	/// <summary>
	/// Holds material names already warned about, so each name is appended to warningText at most
	/// once per export.
	/// </summary>
	private HashSet<string> reportedMaterials;
	/// <summary>
	/// Label text resolved once per exporter. CollectGeometry uses it as a ParametersMap key to
	/// find the element's system type id.
	/// </summary>
	private readonly string systemTypeLabel = LabelUtils.GetLabelFor((BuiltInParameter)(-1140334));
	/// <summary>
	/// Second label key, read in CollectGeometry as the element's system name text.
	/// </summary>
	private readonly string systemNameLabel = LabelUtils.GetLabelFor((BuiltInParameter)(-1140324));

	public GeometryExporter()
	{
	}

	/// <summary>
	/// Fixed number format used when writing transparency, so the decimal separator does not depend
	/// on the thread's current culture.
	/// </summary>
	public static readonly NumberFormatInfo invariantNumberFormat = new CultureInfo(StringTable.kjf(1874080049), false).NumberFormat;

	/// <summary>
	/// Copies points into target with axes reordered to (Y, Z, X). With a non-zero scale, each
	/// coordinate is multiplied by scale and truncated to int, and only the first point in each
	/// integer cell is kept. Example: with scale 100, the point (X 1.234, Y 0.5, Z 2.0) gives key
	/// Y=50, Z=200, X=123 and is stored as (0.5, 2.0, 1.23). The seen set is shared across calls,
	/// so duplicates in different batches are dropped too.
	/// </summary>
	private void AppendPoints(List<XYZ> source, List<XYZ> target, float scale, HashSet<GeometryExporter.ScaledPoint> seen)
	{
		// Zero scale disables snapping and deduplication; every point is copied.
		if (scale == 0f)
		{
			foreach (XYZ point in source)
			{
				target.Add(new XYZ(point.Y, point.Z, point.X));
			}
			return;
		}
		GeometryExporter.ScaledPoint key;
		foreach (XYZ point in source)
		{
			key = default(GeometryExporter.ScaledPoint);
			key.ScaledY = (int)(point.Y * scale);
			key.ScaledZ = (int)(point.Z * scale);
			key.ScaledX = (int)(point.X * scale);
			GeometryExporter.ScaledPoint item = key;
			if (!seen.Contains(item))
			{
				seen.Add(item);
				// The int cell divided by the float scale stores the snapped value, not the
				// original coordinate.
				target.Add(new XYZ((double)(item.ScaledY / scale), (double)(item.ScaledZ / scale), (double)(item.ScaledX / scale)));
			}
		}
	}

	/// <summary>
	/// AddSolid passes this result as GetBatch's isDoubleSided flag, so triangles from these
	/// surface types go into batches marked double sided, apart from planar faces.
	/// </summary>
	private bool IsCurvedFace(Face face)
	{
		return face is CylindricalFace || face is ConicalFace || face is HermiteFace || face is RevolvedFace;
	}

	/// <summary>
	/// Never returns null: after a reset to null, the first call stores an empty string.
	/// </summary>
	public string GetWarningText()
	{
		if (this.warningText == null)
		{
			this.warningText = string.Empty;
		}
		return this.warningText;
	}

	private void SetWarningText(string text)
	{
		this.warningText = text;
	}

	/// <summary>
	/// Recreates the set lazily after ExportToZip resets it to null.
	/// </summary>
	private HashSet<string> GetReportedMaterials()
	{
		if (this.reportedMaterials == null)
		{
			this.reportedMaterials = new HashSet<string>();
		}
		return this.reportedMaterials;
	}

	private void SetReportedMaterials(HashSet<string> materials)
	{
		this.reportedMaterials = materials;
	}

	/// <summary>
	/// Runs one export and returns the triangle count from CollectGeometry, which includes
	/// back-face duplicates. surfaceArea sums only triangles of transparent styled batches. When
	/// points is non-null it receives deduplicated vertices. The order matters: batches must fill
	/// the streams before WriteBufferViews adds its nodes, the XML must be saved after those nodes
	/// exist, and the package must be written before the pool is disposed.
	/// </summary>
	public int ExportToZip(Document document, string outputPath, bool mirrorZ, bool regenerate, View? view, [Out] out double surfaceArea, List<XYZ>? points, float pointScale, XYZ? offset, CylinderKeyCache cache)
	{
		// Null resets let the lazy getters start each export with empty warning state.
		this.SetWarningText(null);
		this.SetReportedMaterials(null);
		this.progressReporter = cache;
		this.view = view;
		FileLogger.Info(StringTable.kjf(1874187877), null);
		// Regenerating first means the geometry read below reflects pending document changes.
		if (regenerate)
		{
			document.Regenerate();
		}
		this.mirrorZ = mirrorZ;
		Options options = document.Application.Create.NewGeometryOptions();
		if (options != null)
		{
			// Geometry references are not used here, and leaving out non-visible objects keeps
			// hidden geometry out of the tessellation.
			options.ComputeReferences = false;
			options.IncludeNonVisibleObjects = false;
			if (view != null)
			{
				options.View = view;
			}
		}
		XDocument xdocument = new XDocument(new XDeclaration(StringTable.kjf(1874088396), StringTable.kjf(1874088386), StringTable.kjf(1874088438)), Array.Empty<object>());
		XElement root = new XElement(XName.Get(StringTable.kjf(1874187796)));
		xdocument.Add(root);
		int result;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			// With false, the pool starts with a single Vertices-kind stream. Index data shares
			// it, and GetWriterWithRoom only adds streams once the 700,000,000-byte limit would be
			// passed.
			using (GeometryExporter.WriterPool writers = new GeometryExporter.WriterPool(false))
			{
				result = this.CollectGeometry(document, options, root, writers, view, out surfaceArea, points, pointScale, offset);
				GeometryExporter.WriteBufferViews(root, writers);
				// UTF8Encoding(false) writes the XML without a byte order mark.
				XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, new UTF8Encoding(false));
				xdocument.Save(xmlTextWriter);
				xmlTextWriter.Flush();
				FileLogger.Debug(StringTable.kjf(1874187784), null);
				// Runs inside the using so the pool's streams are still open while they are copied
				// into the zip.
				GeometryExporter.WritePackage(writers, memoryStream, outputPath);
			}
		}
		return result;
	}

	/// <summary>
	/// Walks the elements, fills batches, then welds and writes each non-empty batch. Returns the
	/// triangle count, which is the sum of each batch's index count divided by 3.
	/// </summary>
	private int CollectGeometry(Document document, Options options, XElement root, GeometryExporter.WriterPool writers, View? view, [Out] out double surfaceArea, List<XYZ>? points, float pointScale, XYZ? offset)
	{
		FilteredElementCollector collector;
		// A view-scoped collector limits geometry export to elements visible in that view; the
		// info collector below always scans the whole document.
		if (view != null)
		{
			collector = new FilteredElementCollector(document, view.Id);
		}
		else
		{
			collector = new FilteredElementCollector(document);
		}
		List<GeometryExporter.MeshBatch> batches = new List<GeometryExporter.MeshBatch>();
		List<GeometryExporter.GeometryChunk> chunks = new List<GeometryExporter.GeometryChunk>();
		int unnamedCount = 0;
		FilteredElementCollector infoCollector = new FilteredElementCollector(document);
		// Elements of three fixed categories are written as info nodes up front, whatever the
		// view.
		foreach (Element element in infoCollector.OfCategory((BuiltInCategory)(-2001120)).UnionWith(new FilteredElementCollector(document).OfCategory((BuiltInCategory)(-2008087)).UnionWith(new FilteredElementCollector(document).OfCategory((BuiltInCategory)(-2000520)))))
		{
			this.AddElementInfo(root, element);
		}
		GC.Collect();
		Transform transform = Transform.Identity;
		// In family documents the export is recentred. Each reference plane whose named integer
		// parameter is non-zero adds its origin scaled by the absolute normal components. Example:
		// origin (2,5,0) with normal (1,0,0) adds (2,0,0), and origin (0,3,1) with normal (0,1,0)
		// adds (0,3,0). The transform origin then becomes (-2,-3,0).
		if (document.IsFamilyDocument)
		{
			XYZ origin = new XYZ(0.0, 0.0, 0.0);
			foreach (Element planeElement in new FilteredElementCollector(document).OfClass(typeof(ReferencePlane)))
			{
				ReferencePlane referencePlane = planeElement as ReferencePlane;
				Parameter parameter = (referencePlane.ParametersMap.Contains(StringTable.kjf(1874187834)) ? referencePlane.ParametersMap[StringTable.kjf(1874187834)] : null);
				if (parameter != null && parameter.AsInteger() != 0)
				{
					XYZ planeOrigin = referencePlane.GetPlane().Origin;
					XYZ normal = referencePlane.GetPlane().Normal;
					origin += new XYZ(planeOrigin.X * Math.Abs(normal.X), planeOrigin.Y * Math.Abs(normal.Y), planeOrigin.Z * Math.Abs(normal.Z));
				}
			}
			transform.Origin = -origin;
		}
		// If reading the view's filters throws, for example with no view, the list stays empty and
		// no filter overrides apply.
		List<ParameterFilterElement> filters = new List<ParameterFilterElement>();
		try
		{
			filters = GeometryExporter.GetParameterFilters(view.GetOrderedFilters(), document, false);
		}
		catch
		{
		}
		Dictionary<string, Material> systemMaterials = this.GetSystemTypeMaterials(document);
		FilteredElementCollector elements = collector.WhereElementIsNotElementType();
		// Count enumerates the collector once only for the progress text; the loop enumerates it
		// again.
		int total = elements.Count();
		int processed = 0;
		foreach (Element current in elements)
		{
			GeometryExporter.ElementEntry entry = new GeometryExporter.ElementEntry();
			entry.Exporter = this;
			entry.Element = current;
			// Every 2000 elements, an empty Background-priority Invoke lets pending dispatcher
			// work of higher priority run, and then progress is logged. It is skipped once
			// dispatcher shutdown has begun.
			if (++processed % 2000 == 0 && !Dispatcher.CurrentDispatcher.HasShutdownStarted && !Dispatcher.CurrentDispatcher.HasShutdownFinished)
			{
				Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Background, new Action(delegate
				{
				}));
				FileLogger.Trace(StringTable.kjf(1874187813) + processed.ToString() + StringTable.kjf(1874119644) + total.ToString() + StringTable.kjf(1874187732), null);
			}
			if (entry.Element != null)
			{
				bool useSystemMaterial = false;
				bool infoOnly = false;
				try
				{
					// Reading Category can throw; the failure is rethrown with the element and
					// category ids in the message.
					infoOnly = entry.Element?.Category?.Name == StringTable.kjf(1874187716);
				}
				catch (Exception ex)
				{
					throw new SheetExporter.ViewExportStep.ElementReadException(string.Concat(new string[]
					{
						StringTable.kjf(1874187761),
						entry.Element?.Id?.ToString(),
						StringTable.kjf(1874187673),
						ex.Message,
						StringTable.kjf(1874187711),
						StringTable.kjf(1874187701),
						entry.Element?.Category?.Id?.ToString(),
						StringTable.kjf(1874187602)
					}));
				}
				// Elements whose category name matches the fixed string become parameter nodes
				// instead of geometry.
				if (entry.Element?.Category != null & infoOnly)
				{
					this.AddElementInfo(root, entry.Element);
				}
				else
				{
					GeometryElement geometryElement = entry.Element.get_Geometry(options);
					// Null or invisible geometry is skipped, and in family documents host objects
					// contribute no geometry.
					if (!(geometryElement == null) && geometryElement.Visibility == Visibility.Visible && (!document.IsFamilyDocument || !(entry.Element is HostObject)))
					{
						Material fallbackMaterial = null;
						ColorRecord graphics = GraphicsOverrideHelper.ResolveElementGraphics(document, view, filters, entry.Element);
						try
						{
							// Fallback material priority has three steps. First comes the material
							// of the system type named by the element's system-type parameter.
							// Next, for family instances with connectors, comes the system type
							// material found through connectors. Last comes the element's material
							// parameter. useSystemMaterial later forces the chosen material over
							// face materials.
							ElementId systemTypeId = (entry.Element.ParametersMap.Contains(this.systemTypeLabel) ? entry.Element.ParametersMap[this.systemTypeLabel]?.AsElementId() : null);
							if (systemTypeId != null)
							{
								string name = document.GetElement(systemTypeId)?.Name;
								if (name != null && systemMaterials != null && systemMaterials.ContainsKey(name))
								{
									Material material;
									systemMaterials.TryGetValue(name, out material);
									if (material != null)
									{
										fallbackMaterial = material;
										useSystemMaterial = true;
									}
								}
							}
							if (fallbackMaterial == null)
							{
								MEPModel mepModel = (entry.Element as FamilyInstance)?.MEPModel;
								if (mepModel != null && systemMaterials != null)
								{
									ConnectorManager connectorManager = mepModel.ConnectorManager;
									if (connectorManager != null && connectorManager.Connectors.Size > 0)
									{
										ConnectorSetIterator connectorSetIterator = connectorManager.Connectors.ForwardIterator();
										// Takes the first token before a comma or space, for
										// example "Supply" from "Supply Air, Return".
										string systemName = (entry.Element.ParametersMap.Contains(this.systemNameLabel) ? entry.Element.ParametersMap[this.systemNameLabel]?.AsString()?.Split(new char[]
										{
											',',
											' '
										})[0].Trim() : null);
										// Every connector with a typed system must share that
										// first word. Any mismatch clears the fallback and stops.
										// Otherwise the last matching connector's system type
										// material wins.
										while (systemName != null && connectorSetIterator.MoveNext())
										{
											Connector connector = connectorSetIterator.Current as Connector;
											if (!(connector?.MEPSystem?.GetTypeId() == null))
											{
												if (connector.MEPSystem.Name.Split(new char[]
												{
													' '
												})[0] != systemName)
												{
													fallbackMaterial = null;
													useSystemMaterial = false;
													break;
												}
												Material material;
												systemMaterials.TryGetValue(document.GetElement(connector.MEPSystem.GetTypeId()).Name, out material);
												fallbackMaterial = material;
												useSystemMaterial = true;
											}
										}
									}
								}
							}
							if (fallbackMaterial == null)
							{
								Parameter materialParameter = (entry.Element.ParametersMap.Contains(StringTable.kjf(1874187593)) ? entry.Element.ParametersMap[StringTable.kjf(1874187593)] : null);
								if (materialParameter != null)
								{
									fallbackMaterial = (document.GetElement(materialParameter.AsElementId()) as Material);
								}
							}
						}
						catch (Exception ex2)
						{
							// Failures are only logged, and whatever fallback was found before the
							// exception is kept.
							FileLogger.Trace(StringTable.kjf(1874187642), ex2);
						}
						// The resolver delegate is bound to this entry, so category codes are
						// computed per triangle, and only when elementIdResolver is set.
						this.AddGeometry(document, geometryElement, ElementIdExtensions.ToLong(entry.Element.Id), new Func<int>(entry.ResolveElementId), batches, transform, entry.Element?.Category, fallbackMaterial, useSystemMaterial, graphics, chunks, 0);
					}
				}
			}
		}
		int triangleCount = 0;
		surfaceArea = 0.0;
		HashSet<GeometryExporter.ScaledPoint> seen = new HashSet<GeometryExporter.ScaledPoint>();
		// The offset is added to every vertex before welding, with its components reordered to (Z,
		// X, Y).
		XYZ shift = ((offset != null) ? new XYZ(offset.Z, offset.X, offset.Y) : XYZ.Zero);
		GC.Collect();
		foreach (GeometryExporter.MeshBatch batch in batches)
		{
			// Batches with no triangles produce no XML and no buffer data.
			if (batch.Triangles.Any<int>())
			{
				triangleCount += batch.Triangles.Count / 3;
				// Vertices that compare equal under XyzComparer share one index; the batch's
				// per-corner lists become an indexed mesh.
				Dictionary<XYZ, int> indexByVertex = new Dictionary<XYZ, int>(new GeometryExporter.XyzComparer());
				List<XYZ> uniqueVertices = new List<XYZ>();
				XYZ first = XYZ.Zero;
				XYZ second = XYZ.Zero;
				for (int i = 0; i < batch.Triangles.Count; i++)
				{
					XYZ vertex = batch.Vertices[batch.Triangles[i]] + shift;
					// Only transparent styled batches contribute to surfaceArea. Each triangle
					// adds half the cross-product length of two edges. Example: corners (0,0,0),
					// (1,0,0) and (0,1,0) give a cross product of (0,0,1), which adds 0.5.
					if (batch.renderStyle != GeometryExporter.RenderStyle.Unstyled && batch.renderStyle.Transparency > 0)
					{
						switch (i % 3)
						{
						case 0:
							first = vertex;
							break;
						case 1:
							second = vertex;
							break;
						case 2:
							surfaceArea += (second - first).CrossProduct(vertex - first).GetLength() * 0.5;
							break;
						}
					}
					int index;
					if (!indexByVertex.TryGetValue(vertex, out index))
					{
						index = uniqueVertices.Count;
						indexByVertex.Add(vertex, index);
						uniqueVertices.Add(vertex);
					}
					// Rewrites the triangle list in place to point into uniqueVertices.
					batch.Triangles[i] = index;
				}
				batch.Vertices = uniqueVertices;
				// Unnamed batches get a fixed prefix plus a running counter that is shared across
				// all batches of this export.
				if (batch.Id == string.Empty)
				{
					batch.Id = StringTable.kjf(1874187528) + unnamedCount++.ToString();
				}
				// WriteBatch may swap triangle indices in place. AppendPoints uses only the vertex
				// list, so it is unaffected.
				this.WriteBatch(batch, root, writers);
				if (points != null)
				{
					this.AppendPoints(uniqueVertices, points, pointScale, seen);
				}
			}
		}
		return triangleCount;
	}

	/// <summary>
	/// Maps each system type name to its material. The first type with a given name wins. Any
	/// exception yields an empty map, so material lookup by system simply finds nothing.
	/// </summary>
	private Dictionary<string, Material> GetSystemTypeMaterials(Document document)
	{
		Dictionary<string, Material> result;
		try
		{
			Dictionary<string, Material> dictionary = new Dictionary<string, Material>();
			foreach (MEPSystemType systemType in new FilteredElementCollector(document).OfClass(typeof(MEPSystemType)).WhereElementIsElementType().Select(element => element as MEPSystemType).Where(candidate => candidate != null))
			{
				Material material = document.GetElement(systemType.MaterialId) as Material;
				if (material != null && !dictionary.ContainsKey(systemType.Name))
				{
					dictionary[systemType.Name] = material;
				}
			}
			result = dictionary;
		}
		catch (Exception)
		{
			result = new Dictionary<string, Material>();
		}
		return result;
	}

	/// <summary>
	/// Ids that do not resolve to a ParameterFilterElement are dropped. reverse flips the view's
	/// filter order.
	/// </summary>
	private static List<ParameterFilterElement> GetParameterFilters(ICollection<ElementId> filterIds, Document document, bool reverse)
	{
		List<ParameterFilterElement> list = filterIds.Select(new Func<ElementId, Element>(document.GetElement)).OfType<ParameterFilterElement>().ToList<ParameterFilterElement>();
		if (reverse)
		{
			list.Reverse();
		}
		return list;
	}

	/// <summary>
	/// Appends a mesh's triangles to a batch's lists, passing each point through the transform and
	/// UnitConversion.FeetToMeters. Returns the triangles emitted, with back faces counted. Back
	/// faces are added only when both the face flag and the setting allow.
	/// </summary>
	private int AddMesh(Mesh mesh, Func<int> resolveId, List<XYZ> vertices, List<int> triangles, List<int> edgeIndices, Transform transform, bool twoSided)
	{
		twoSided &= Calbedex.Plugins.Revit.Settings.GetInstance().AllowTwoSidedPolygons;
		int count = 0;
		if (mesh != null)
		{
			// When the mesh has more vertices than triangle corners, each corner is copied as its
			// own vertex. Otherwise the shared vertex list is appended once and the indices are
			// offset.
			if (mesh.NumTriangles * 3 < mesh.Vertices.Count)
			{
				for (int triangleIndex = 0; triangleIndex < mesh.NumTriangles; triangleIndex++)
				{
					MeshTriangle meshTriangle = mesh.get_Triangle(triangleIndex);
					for (int i = 0; i < 3; i++)
					{
						XYZ vertex = meshTriangle.get_Vertex(i);
						triangles.Add(vertices.Count);
						vertices.Add(UnitConversion.FeetToMeters(transform.OfPoint(vertex)));
					}
					if (this.elementIdResolver != null)
					{
						// One code per triangle keeps EdgeIndices parallel to the triangles,
						// including back faces.
						edgeIndices.Add(resolveId());
					}
					count++;
					if (twoSided)
					{
						// The three corners just appended sit at count-3, count-2 and count-1.
						// Listing them as -3, -1, -2 reverses the winding for the back face.
						triangles.Add(vertices.Count - 3);
						triangles.Add(vertices.Count - 1);
						triangles.Add(vertices.Count - 2);
						if (this.elementIdResolver != null)
						{
							edgeIndices.Add(resolveId());
						}
						count++;
					}
				}
			}
			else
			{
				for (int triangleIndex = 0; triangleIndex < mesh.NumTriangles; triangleIndex++)
				{
					MeshTriangle meshTriangle = mesh.get_Triangle(triangleIndex);
					for (int j = 0; j < 3; j++)
					{
						// Indices are offset by the vertex count before this mesh's vertices are
						// appended, which is why the vertex loop runs afterwards. Example: with 10
						// existing vertices, (0,1,2) becomes (10,11,12) and the back face
						// (10,12,11).
						triangles.Add((int)meshTriangle.get_Index(j) + vertices.Count);
					}
					if (this.elementIdResolver != null)
					{
						edgeIndices.Add(resolveId());
					}
					count++;
					if (twoSided)
					{
						triangles.Add((int)meshTriangle.get_Index(0) + vertices.Count);
						triangles.Add((int)meshTriangle.get_Index(2) + vertices.Count);
						triangles.Add((int)meshTriangle.get_Index(1) + vertices.Count);
						if (this.elementIdResolver != null)
						{
							edgeIndices.Add(resolveId());
						}
						count++;
					}
				}
				foreach (XYZ point in mesh.Vertices)
				{
					vertices.Add(UnitConversion.FeetToMeters(transform.OfPoint(point)));
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Returns true when the object's style category is not visible in the UI, or when the view
	/// allows visibility control and hides that category. Objects with no style or category count
	/// as visible. Any exception counts as hidden; non-argument exceptions are logged first.
	/// </summary>
	public bool IsHiddenByStyle(Document document, GeometryObject geometryObject)
	{
		bool result;
		try
		{
			ElementId styleId = geometryObject?.GraphicsStyleId;
			if (styleId == null || styleId == ElementId.InvalidElementId)
			{
				result = false;
			}
			else
			{
				GraphicsStyle graphicsStyle = document.GetElement(styleId) as GraphicsStyle;
				Category category = ((graphicsStyle != null) ? graphicsStyle.GraphicsStyleCategory : null);
				if (category == null || graphicsStyle.GraphicsStyleCategory.Id == ElementId.InvalidElementId)
				{
					result = false;
				}
				else
				{
					// With no view, only IsVisibleInUI decides.
					bool hidden = this.view != null && graphicsStyle.GraphicsStyleCategory.get_AllowsVisibilityControl(this.view);
					hidden = hidden && this.view.GetCategoryHidden(graphicsStyle.GraphicsStyleCategory.Id);
					result = !graphicsStyle.GraphicsStyleCategory.IsVisibleInUI | hidden;
				}
			}
		}
		catch (Autodesk.Revit.Exceptions.ArgumentException)
		{
			result = true;
		}
		catch (Exception ex)
		{
			FileLogger.Trace(StringTable.kjf(1874187581), ex);
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Triangulates each face at the given tolerance. A face uses its own material unless that is
	/// null or forceMaterial is set. A face that throws is skipped without affecting the others.
	/// The solid is recorded in progressReporter only when some triangles were produced; a hidden
	/// solid returns 0 unrecorded.
	/// </summary>
	private int AddSolid(Document document, Solid solid, long elementId, Func<int> resolveId, List<GeometryExporter.MeshBatch> batches, Transform transform, Material material, bool forceMaterial, ColorRecord graphics, float tolerance)
	{
		int count = 0;
		try
		{
			if (this.IsHiddenByStyle(document, solid))
			{
				return 0;
			}
			foreach (Face face in solid.Faces)
			{
				try
				{
					Material faceMaterial = GraphicsOverrideHelper.GetFaceMaterial(document, face);
					Material usedMaterial = ((faceMaterial == null || forceMaterial) ? material : faceMaterial);
					bool curved = this.IsCurvedFace(face);
					Mesh mesh = face.Triangulate((double)tolerance);
					if (mesh != null)
					{
						GeometryExporter.MeshBatch batch = GeometryExporter.GetBatch(batches, usedMaterial, graphics, curved);
						count += this.AddMesh(mesh, resolveId, batch.Vertices, batch.Triangles, batch.EdgeIndices, transform, face.IsTwoSided);
					}
				}
				catch (Exception)
				{
				}
			}
		}
		catch (Exception)
		{
		}
		if (count > 0)
		{
			this.progressReporter?.Record(elementId, solid, transform);
		}
		return count;
	}

	/// <summary>
	/// Recursively adds one geometry element and returns the triangle count. The default material
	/// comes from the element, else the parent material, else the parent category's material. Each
	/// object first tries its mesh material, then its style category's material, then that default.
	/// </summary>
	private int AddGeometry(Document document, GeometryElement geometry, long elementId, Func<int> resolveId, List<GeometryExporter.MeshBatch> batches, Transform transform, Category parentCategory, Material parentMaterial, bool forceMaterial, ColorRecord graphics, List<GeometryExporter.GeometryChunk> chunks, int depth)
	{
		if (geometry == null)
		{
			return 0;
		}
		int count = 0;
		Material defaultMaterial = geometry.MaterialElement;
		if (defaultMaterial == null)
		{
			defaultMaterial = parentMaterial;
		}
		if (defaultMaterial == null && parentCategory != null)
		{
			defaultMaterial = parentCategory.Material;
		}
		foreach (GeometryObject geometryObject in geometry)
		{
			if (this.IsHiddenByStyle(document, geometryObject))
			{
				continue;
			}
			GraphicsStyle graphicsStyle = document.GetElement(geometryObject.GraphicsStyleId) as GraphicsStyle;
			Material material = null;
			Category category = null;
			Mesh mesh = geometryObject as Mesh;
			if (mesh != null)
			{
				material = GraphicsOverrideHelper.GetMeshMaterial(document, mesh);
			}
			if (material == null && graphicsStyle?.GraphicsStyleCategory != null)
			{
				category = graphicsStyle.GraphicsStyleCategory;
				if (category.Material != null)
				{
					material = category.Material;
				}
			}
			if (material == null)
			{
				material = defaultMaterial;
			}
			if (category == null)
			{
				category = parentCategory;
			}
			if (geometryObject.Visibility == Visibility.Visible)
			{
				// When the current scale is below 20, geometry is fetched shrunk by 0.04 and the
				// child transform is grown by 25, so the net scale is unchanged. A nested child
				// then has Scale at least 25, so it uses the coarser 0.4 tolerance and is not
				// rescaled again.
				if (geometryObject is GeometryInstance)
				{
					GeometryInstance geometryInstance = geometryObject as GeometryInstance;
					Transform instanceTransform = Transform.Identity;
					Transform childTransform = transform;
					if (transform.Scale < 20.0)
					{
						instanceTransform = instanceTransform.ScaleBasis(0.04);
						childTransform = childTransform.ScaleBasis(25.0);
					}
					GeometryElement instanceGeometry = null;
					try
					{
						instanceGeometry = geometryInstance.GetInstanceGeometry(instanceTransform);
						if (instanceGeometry != null)
						{
							BoundingBoxXYZ boundingBox = instanceGeometry.GetBoundingBox();
							double size = (boundingBox.Max - boundingBox.Min).GetLength();
							// Only a scaled diagonal between 0.03 and 10,000,000 triggers a
							// comparison with the unscaled geometry.
							if (size > 0.03 && size < 10000000.0)
							{
								GeometryElement unscaledGeometry = geometryInstance.GetInstanceGeometry(Transform.Identity);
								if (unscaledGeometry != null)
								{
									BoundingBoxXYZ unscaledBox = unscaledGeometry.GetBoundingBox();
									double length = (unscaledBox.Max - unscaledBox.Min).GetLength();
									// If the scaled diagonal times 10 exceeds the unscaled
									// diagonal, the unscaled geometry is used and the transform
									// scale is undone (25 times 0.04 is 1). Example: unscaled 100
									// and scaled 4 gives 40, which is not more than 100, so the
									// scaled geometry is kept.
									if (transform.Scale < 20.0 && size * 10.0 > length)
									{
										instanceGeometry = unscaledGeometry;
										childTransform = childTransform.ScaleBasis(0.04);
									}
								}
							}
						}
						int childCount = this.AddGeometry(document, instanceGeometry, elementId, resolveId, batches, childTransform, category, material, forceMaterial, graphics, chunks, depth + 1);
						count += childCount;
						// An instance is fully handled by the recursion, so the solid and mesh
						// checks below are skipped.
						continue;
					}
					catch (Autodesk.Revit.Exceptions.InternalException)
					{
						// Internal errors skip only this instance. Any other exception is logged
						// and rethrown as a ResourceException carrying the element id.
						continue;
					}
					catch (Exception ex)
					{
						ResourceException exception = new ResourceException(ex.Message, MessageCatalog.CreateFromStringG(elementId.ToString()));
						if (instanceGeometry != null)
						{
							FileLogger.Error(string.Concat(new string[]
							{
								StringTable.kjf(1874187510),
								geometry.Id.ToString(),
								StringTable.kjf(1874187445),
								instanceGeometry.Id.ToString(),
								StringTable.kjf(1874187345)
							}), null);
							throw exception;
						}
						FileLogger.Error(string.Concat(new string[]
						{
							StringTable.kjf(1874187337),
							elementId.ToString(),
							StringTable.kjf(1874187345)
						}), null);
						throw exception;
					}
				}
				if (geometryObject is Solid)
				{
					// Transforms scaled above 10, such as the scale-25 instance path, get the
					// coarser 0.4 triangulation tolerance; others get 0.3.
					float tolerance = (transform.Scale > 10.0) ? 0.4f : 0.3f;
					int solidCount = this.AddSolid(document, geometryObject as Solid, elementId, resolveId, batches, transform, material, forceMaterial, graphics, tolerance);
					count += solidCount;
				}
				else if (geometryObject is Mesh)
				{
					// Meshes and other non-solid objects invalidate the element's progress record.
					this.progressReporter?.Invalidate(elementId);
					if (material == null)
					{
						try
						{
							// With no material found, a non-public instance property named in the
							// string table is read through reflection. Failures are ignored and
							// the material stays null.
							PropertyInfo property = geometryObject.GetType().GetProperty(StringTable.kjf(1874187308), BindingFlags.Instance | BindingFlags.NonPublic);
							if (property != null)
							{
								material = (property.GetValue(geometryObject, null) as Material);
							}
						}
						catch (Exception)
						{
						}
					}
					GeometryExporter.MeshBatch batch = GeometryExporter.GetBatch(batches, material, graphics, false);
					// Meshes always request two-sided output, which the setting can still disable,
					// and they go into batches marked single sided.
					int meshCount = this.AddMesh(geometryObject as Mesh, resolveId, batch.Vertices, batch.Triangles, batch.EdgeIndices, transform, true);
					count += meshCount;
				}
				else
				{
					this.progressReporter?.Invalidate(elementId);
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Adds one node per element. It gets a location attribute only for point-located elements, and
	/// each parameter gets a child node with its name, its AsString text (empty when null) and
	/// AsValueString.
	/// </summary>
	private void AddElementInfo(XElement root, Element element)
	{
		XElement elementNode = new XElement(XName.Get(StringTable.kjf(1874187214)));
		root.Add(elementNode);
		LocationPoint? locationPoint = element.Location as LocationPoint;
		if (locationPoint != null)
		{
			elementNode.SetAttributeValue(XName.Get(StringTable.kjf(1874187202)), UnitConversion.FormatXYZInMeters(locationPoint.Point));
		}
		foreach (Parameter parameter in element.Parameters)
		{
			string text = ((parameter.AsString() != null) ? parameter.AsString() : string.Empty);
			string valueText = parameter.AsValueString();
			string name = parameter.Definition.Name;
			XElement parameterNode = new XElement(XName.Get(StringTable.kjf(1874187251)));
			parameterNode.SetAttributeValue(XName.Get(StringTable.kjf(1874119959)), name);
			parameterNode.SetAttributeValue(XName.Get(StringTable.kjf(1874118549)), text);
			parameterNode.SetAttributeValue(XName.Get(StringTable.kjf(1874187236)), valueText);
			elementNode.Add(parameterNode);
		}
		elementNode.SetAttributeValue(XName.Get(StringTable.kjf(1874088644)), StringTable.kjf(1874187152));
	}

	/// <summary>
	/// Searches linearly for a batch with the same render style and sidedness, with room under
	/// 25,000,000 index entries and 12,500,000 vertices. Shininess and smoothness are compared only
	/// when a material is given, so a null material can join a batch created for any material with
	/// the same style. If none matches, a new batch is added and returned.
	/// </summary>
	private static GeometryExporter.MeshBatch GetBatch(List<GeometryExporter.MeshBatch> batches, Material material, ColorRecord graphics, bool isDoubleSided)
	{
		GeometryExporter.RenderStyle renderStyle = GraphicsOverrideHelper.GetMaterialColor(material, graphics);
		foreach (GeometryExporter.MeshBatch batch in batches)
		{
			bool matches = renderStyle == batch.renderStyle;
			if (material != null)
			{
				matches &= material.Shininess == batch.shininess && material.Smoothness == batch.smoothness;
			}
			matches &= isDoubleSided == batch.isDoubleSided;
			matches &= batch.Triangles.Count < 25000000 && batch.Vertices.Count < 12500000;
			if (matches)
			{
				return batch;
			}
		}
		GeometryExporter.MeshBatch created = new GeometryExporter.MeshBatch();
		created.renderStyle = renderStyle;
		created.isDoubleSided = isDoubleSided;
		if (material != null)
		{
			created.smoothness = material.Smoothness;
			created.shininess = material.Shininess;
			created.materialName = material.Name;
		}
		batches.Add(created);
		return created;
	}

	/// <summary>
	/// Writes one batch node. A material child is written only for styled batches, followed by an
	/// accessor for positions, one for triangle indices and, when elementIdResolver is set, one for
	/// the per-triangle codes. Always returns true.
	/// </summary>
	private bool WriteBatch(GeometryExporter.MeshBatch batch, XElement root, GeometryExporter.WriterPool writers)
	{
		XElement batchElement = new XElement(XName.Get(StringTable.kjf(1874187140)));
		root.Add(batchElement);
		batchElement.SetAttributeValue(XName.Get(StringTable.kjf(1874118021)), batch.Id);
		if (batch.renderStyle != GeometryExporter.RenderStyle.Unstyled)
		{
			XElement materialElement = new XElement(XName.Get(StringTable.kjf(1874187593)));
			batchElement.Add(materialElement);
			string text = batch.materialName ?? batch.renderStyle.ToString();
			materialElement.SetAttributeValue(XName.Get(StringTable.kjf(1874118021)), text);
			XElement colorElement = new XElement(XName.Get(StringTable.kjf(1874187192)));
			materialElement.Add(colorElement);
			int shininess = batch.shininess;
			int smoothness = batch.smoothness;
			// The defaults 204 and 76 equal 80% and 30% of 255, matching the scaling applied
			// below.
			int diffuseRed = 204;
			int diffuseGreen = 204;
			int diffuseBlue = 204;
			string exceptionMessage = null;
			try
			{
				// Diffuse is 80% of the style colour: red 200 becomes 160.
				diffuseRed = batch.renderStyle.Red * 8 / 10;
				diffuseGreen = batch.renderStyle.Green * 8 / 10;
				diffuseBlue = batch.renderStyle.Blue * 8 / 10;
			}
			catch (Exception ex)
			{
				exceptionMessage = ex.Message;
			}
			int ambientRed = 76;
			int ambientGreen = 76;
			int ambientBlue = 76;
			try
			{
				// Ambient is 30% of the style colour: red 200 becomes 60.
				ambientRed = batch.renderStyle.Red * 3 / 10;
				ambientGreen = batch.renderStyle.Green * 3 / 10;
				ambientBlue = batch.renderStyle.Blue * 3 / 10;
			}
			catch (Exception ex2)
			{
				exceptionMessage = ex2.Message;
			}
			if (exceptionMessage != null)
			{
				// The warning for a material name is appended only once; the set then remembers
				// the name.
				if (!this.GetReportedMaterials().Contains(text))
				{
					this.SetWarningText(this.GetWarningText() + string.Format(StringTable.kjf(1874187171), text, exceptionMessage));
				}
				this.GetReportedMaterials().Add(text);
			}
			colorElement.SetAttributeValue(XName.Get(StringTable.kjf(1874187015)), ambientRed.ToString() + StringTable.kjf(1874120500) + ambientGreen.ToString() + StringTable.kjf(1874120500) + ambientBlue.ToString());
			colorElement.SetAttributeValue(XName.Get(StringTable.kjf(1874187065)), diffuseRed.ToString() + StringTable.kjf(1874120500) + diffuseGreen.ToString() + StringTable.kjf(1874120500) + diffuseBlue.ToString());
			colorElement.SetAttributeValue(XName.Get(StringTable.kjf(1874187051)), shininess.ToString() + StringTable.kjf(1874120500) + shininess.ToString() + StringTable.kjf(1874120500) + shininess.ToString());
			colorElement.SetAttributeValue(XName.Get(StringTable.kjf(1874186972)), smoothness);
			// Transparency is a percentage converted to a fraction: 50 is written as 0.5.
			float transparency = batch.renderStyle.Transparency * 0.01f;
			colorElement.SetAttributeValue(XName.Get(StringTable.kjf(1874186960)), transparency.ToString(GeometryExporter.invariantNumberFormat));
			bool isTransparent = batch.renderStyle.Transparency > 0;
			colorElement.SetAttributeValue(XName.Get(StringTable.kjf(1874187005)), isTransparent.ToString());
		}
		XElement geometryElement = new XElement(XName.Get(StringTable.kjf(1874089090)));
		if (batch.isDoubleSided)
		{
			geometryElement.SetAttributeValue(XName.Get(StringTable.kjf(1874186984)), StringTable.kjf(1874186902));
		}
		batchElement.Add(geometryElement);
		XElement positionsElement = new XElement(XName.Get(StringTable.kjf(1874186893)));
		geometryElement.Add(positionsElement);
		// Each vertex takes 12 bytes as three floats. The accessor is written before the data, so
		// its offset is where the data starts.
		int viewIndex = writers.GetWriterWithRoom(batch.Vertices.Count * 12, GeometryExporter.BufferViewType.Vertices);
		GeometryExporter.WriteAccessor(positionsElement, writers, batch.Vertices.Count, StringTable.kjf(1874186939), viewIndex);
		// Axes are written in (Y, Z, X) order. The mirrored branch negates only the middle value.
		if (!this.mirrorZ)
		{
			foreach (XYZ xyz in batch.Vertices)
			{
				writers.GetWriter(viewIndex).Writer.Write((float)xyz.Y);
				writers.GetWriter(viewIndex).Writer.Write((float)xyz.Z);
				writers.GetWriter(viewIndex).Writer.Write((float)xyz.X);
			}
		}
		else
		{
			foreach (XYZ xyz2 in batch.Vertices)
			{
				writers.GetWriter(viewIndex).Writer.Write((float)xyz2.Y);
				writers.GetWriter(viewIndex).Writer.Write(-(float)xyz2.Z);
				writers.GetWriter(viewIndex).Writer.Write((float)xyz2.X);
			}
			// Swapping the second and third index of each triangle restores the winding that the Z
			// negation reversed.
			for (int i = 0; i < batch.Triangles.Count - 2; i += 3)
			{
				int value = batch.Triangles[i + 1];
				int value2 = batch.Triangles[i + 2];
				batch.Triangles[i + 2] = value;
				batch.Triangles[i + 1] = value2;
			}
		}
		XElement indicesElement = new XElement(XName.Get(StringTable.kjf(1874186928)));
		geometryElement.Add(indicesElement);
		// Short indices are used only when every index fits in a signed 16-bit value, that is,
		// fewer than 32768 vertices.
		GeometryExporter.WriteIndices(indicesElement, writers, batch.Vertices.Count < 32768, batch.Triangles, false, false);
		if (this.elementIdResolver != null)
		{
			XElement idsElement = new XElement(XName.Get(StringTable.kjf(1874186842)));
			geometryElement.Add(idsElement);
			// Codes are written as shorts only when the list is non-empty and its largest value is
			// below 32768; an empty list is written as ints.
			GeometryExporter.WriteIndices(idsElement, writers, batch.EdgeIndices.Any<int>() && batch.EdgeIndices.Max() < 32768, batch.EdgeIndices, false, false);
		}
		return true;
	}

	/// <summary>
	/// Records the stream offset, count and type for a block of data that the caller writes next.
	/// </summary>
	private static void WriteAccessor(XElement element, GeometryExporter.WriterPool writers, int count, string type, int viewIndex)
	{
		long position = writers.GetWriter(viewIndex).GetPosition();
		// Past 700,000,000 bytes, the MemoryStream capacity is grown ahead of time to 110% of the
		// needed size, capped at 2147483591. Example: length 800,000,000 plus 10,000,000 entries
		// of 12 bytes gives 920,000,000, so the capacity becomes 1,012,000,000.
		if (position > 700000000L && writers.GetWriter(viewIndex).Writer.BaseStream is MemoryStream)
		{
			MemoryStream memoryStream = writers.GetWriter(viewIndex).Writer.BaseStream as MemoryStream;
			if (memoryStream.Length + 12 * count > memoryStream.Capacity)
			{
				int capacity = Math.Max(memoryStream.Capacity, (int)Math.Min(2147483591L, (memoryStream.Length + 12 * count) * 11L / 10L));
				memoryStream.Capacity = capacity;
			}
		}
		// The first stream's offset is written bare. Later streams prefix the offset with their
		// index and a separator.
		if (viewIndex > 0)
		{
			element.SetAttributeValue(XName.Get(StringTable.kjf(1874117541)), viewIndex.ToString() + StringTable.kjf(1874077284) + position.ToString());
		}
		else
		{
			element.SetAttributeValue(XName.Get(StringTable.kjf(1874117541)), position.ToString());
		}
		element.SetAttributeValue(XName.Get(StringTable.kjf(1874186825)), count.ToString());
		element.SetAttributeValue(XName.Get(StringTable.kjf(1874186875)), type);
	}

	/// <summary>
	/// The type string is built from a prefix, a signedness part and a width part. skipFourth drops
	/// every fourth entry (i &amp; 3 == 3): 8 entries give a count of 6, skipping positions 3 and
	/// 7.
	/// </summary>
	private static void WriteIndices(XElement element, GeometryExporter.WriterPool writers, bool useShort, List<int> indices, bool skipFourth, bool isUnsigned)
	{
		string text = StringTable.kjf(1874084253) + (isUnsigned ? StringTable.kjf(1874088736) : StringTable.kjf(1874186862)) + (useShort ? StringTable.kjf(1874186781) : StringTable.kjf(1874186854));
		// The byte size uses the reduced count, so the accessor count matches what the loop
		// actually writes.
		int count = skipFourth ? (indices.Count / 4 * 3) : indices.Count;
		int size = (useShort ? (count * 2) : (count * 4));
		int viewIndex = writers.GetWriterWithRoom(size, useShort ? GeometryExporter.BufferViewType.ShortIndices : GeometryExporter.BufferViewType.IntIndices);
		GeometryExporter.WriteAccessor(element, writers, count, text, viewIndex);
		for (int i = 0; i < indices.Count; i++)
		{
			if (!skipFourth || (i & 3) != 3)
			{
				if (isUnsigned)
				{
					if (useShort)
					{
						writers.GetWriter(viewIndex).Writer.Write((ushort)indices[i]);
					}
					else
					{
						writers.GetWriter(viewIndex).Writer.Write((uint)indices[i]);
					}
				}
				else if (useShort)
				{
					writers.GetWriter(viewIndex).Writer.Write((short)indices[i]);
				}
				else
				{
					writers.GetWriter(viewIndex).Writer.Write(indices[i]);
				}
			}
		}
	}

	/// <summary>
	/// Adds one node per stream. Short and int index streams are delta-encoded in place through the
	/// BufferView overlay, and the quad kind is also split into four planes. Streams created with
	/// separateIndexBuffers false are all Vertices kind, so their bytes stay unchanged.
	/// </summary>
	private static void WriteBufferViews(XElement root, GeometryExporter.WriterPool writers)
	{
		for (int i = 0; i < writers.Writers.Count; i++)
		{
			XElement viewElement = new XElement(XName.Get(StringTable.kjf(1874186772)));
			viewElement.SetAttributeValue(XName.Get(StringTable.kjf(1874080268)), StringTable.kjf(1874186759) + i.ToString(StringTable.kjf(1874186810)));
			writers.GetWriter(i).Writer.Flush();
			if (writers.GetWriter(i).Kind == GeometryExporter.BufferViewType.ShortIndices || writers.GetWriter(i).Kind == GeometryExporter.BufferViewType.ShortQuadIndices)
			{
				// The overlaid short array reports the byte array's length, so the element count
				// comes from the stream length instead.
				int count = writers.GetWriter(i).GetLength() / 2;
				GeometryExporter.BufferView bufferView = new GeometryExporter.BufferView();
				bufferView.Bytes = ((MemoryStream)writers.GetWriter(i).Writer.BaseStream).GetBuffer();
				short[] values = bufferView.Shorts;
				if (writers.GetWriter(i).Kind == GeometryExporter.BufferViewType.ShortQuadIndices)
				{
					viewElement.SetAttributeValue(XName.Get(StringTable.kjf(1874186801)), StringTable.kjf(1874186716));
					short[] copy = new short[count];
					Buffer.BlockCopy(values, 0, copy, 0, count * 2);
					// Splits the entries into four planes by position in each group of four.
					// [a0,b0,c0,d0,a1,b1,c1,d1] becomes [a0,a1,b0,b1,c0,c1,d0,d1].
					for (int j = 0; j < count; j += 4)
					{
						values[j / 4] = copy[j];
						values[j / 4 + count / 4] = copy[j + 1];
						values[j / 4 + count / 4 * 2] = copy[j + 2];
						values[j / 4 + count / 4 * 3] = copy[j + 3];
					}
				}
				viewElement.SetAttributeValue(XName.Get(StringTable.kjf(1874186705)), StringTable.kjf(1874186716));
				// Runs from the end, so each subtraction still sees the original previous value:
				// [5,7,6] becomes [5,2,-1].
				for (int k = count - 1; k > 0; k--)
				{
					values[k] -= values[k - 1];
				}
			}
			else if (writers.GetWriter(i).Kind == GeometryExporter.BufferViewType.IntIndices)
			{
				int count2 = writers.GetWriter(i).GetLength() / 4;
				GeometryExporter.BufferView bufferView2 = new GeometryExporter.BufferView();
				bufferView2.Bytes = ((MemoryStream)writers.GetWriter(i).Writer.BaseStream).GetBuffer();
				int[] values2 = bufferView2.Ints;
				viewElement.SetAttributeValue(XName.Get(StringTable.kjf(1874186691)), StringTable.kjf(1874186716));
				for (int l = count2 - 1; l > 0; l--)
				{
					values2[l] -= values2[l - 1];
				}
			}
			root.Add(viewElement);
		}
	}

	/// <summary>
	/// Flushes every writer, so each BaseStream holds all written bytes before the streams are
	/// copied.
	/// </summary>
	private static void WritePackage(GeometryExporter.WriterPool writers, MemoryStream xmlStream, string path)
	{
		foreach (GeometryExporter.StreamWriter2 writer in writers.Writers)
		{
			writer.Writer.Flush();
		}
		GeometryExporter.WritePackage(writers.Writers.Select(writer => (MemoryStream)writer.Writer.BaseStream).ToArray<MemoryStream>(), xmlStream, path);
	}

	/// <summary>
	/// Creates or overwrites the zip at path. It holds the XML as one part and each buffer stream
	/// as a numbered part, in pool order.
	/// </summary>
	private static void WritePackage(MemoryStream[] streams, MemoryStream xmlStream, string path)
	{
		// The XML stream was just written, so it is rewound before copying; each buffer stream is
		// rewound the same way below.
		xmlStream.Seek(0L, SeekOrigin.Begin);
		try
		{
			using (ZipPackage zipPackage = (ZipPackage)Package.Open(path, FileMode.Create))
			{
				PackagePart packagePart = zipPackage.CreatePart(new Uri(StringTable.kjf(1874186741), UriKind.Relative), StringTable.kjf(1874186720), CompressionOption.Normal);
				StreamUtilities.CopyStream(xmlStream, packagePart?.GetStream());
				for (int i = 0; i < streams.Length; i++)
				{
					streams[i].Seek(0L, SeekOrigin.Begin);
					PackagePart packagePart2 = zipPackage.CreatePart(new Uri(StringTable.kjf(1874186641) + i.ToString(StringTable.kjf(1874186810)), UriKind.Relative), StringTable.kjf(1874186627), CompressionOption.Normal);
					StreamUtilities.CopyStream(streams[i], packagePart2?.GetStream());
				}
			}
		}
		catch (Exception ex)
		{
			// Failures are wrapped with the lengths of every stream and of the XML, then logged
			// and rethrown.
			GeometryExporter.GeometryExportException exception = new GeometryExporter.GeometryExportException(streams, xmlStream, StringTable.kjf(1874186665) + path + StringTable.kjf(1874128287), ex);
			FileLogger.Error(StringTable.kjf(1874186561) + exception, exception);
			throw exception;
		}
	}

	/// <summary>
	/// Kind of data a pooled stream holds. FindWriterIndex and WriteBufferViews use it to pick
	/// streams and decide their encoding.
	/// </summary>
	public enum BufferViewType
	{
		Vertices,
		ShortIndices,
		IntIndices,
		ShortQuadIndices
	}

	/// <summary>
	/// Triangles holds vertex indices, three per triangle. Vertices holds one entry per corner
	/// until CollectGeometry welds them, then the unique list. EdgeIndices holds one code per
	/// triangle.
	/// </summary>
	private sealed class MeshBatch
	{
		public string materialName;

		public int shininess;

		public int smoothness;

		public GeometryExporter.RenderStyle renderStyle;

		public bool isDoubleSided;

		public string Id = string.Empty;

		public List<XYZ> Vertices = new List<XYZ>();

		public List<int> Triangles = new List<int>();

		public List<int> EdgeIndices = new List<int>();
	}

	/// <summary>
	/// Binds an element to its exporter, so the resolver delegate can be created once per element
	/// and called per triangle.
	/// </summary>
	private sealed class ElementEntry
	{
		public Element Element;

		public GeometryExporter Exporter;

		internal int ResolveElementId()
		{
			return this.Exporter.elementIdResolver.GetCategoryCode(this.Element, true);
		}
	}

	/// <summary>
	/// Colour and transparency of a batch. Unstyled, with all fields -1, marks batches written
	/// without a material node. Equality compares all four fields.
	/// </summary>
	public struct RenderStyle
	{
		public int Red;

		public int Green;

		public int Blue;

		public int Transparency;

		public RenderStyle(int red, int green, int blue, int transparency)
		{
			this.Red = red;
			this.Green = green;
			this.Blue = blue;
			this.Transparency = transparency;
		}

		public static readonly GeometryExporter.RenderStyle Unstyled = new GeometryExporter.RenderStyle(-1, -1, -1, -1);

		public static bool operator ==(GeometryExporter.RenderStyle left, GeometryExporter.RenderStyle right)
		{
			return left.Red == right.Red && left.Green == right.Green && left.Blue == right.Blue && left.Transparency == right.Transparency;
		}

		public static bool operator !=(GeometryExporter.RenderStyle left, GeometryExporter.RenderStyle right)
		{
			return left.Red != right.Red || left.Green != right.Green || left.Blue != right.Blue || left.Transparency != right.Transparency;
		}

		public override string ToString()
		{
			return StringTable.kjf(1874086975) + this.Red.ToString() + StringTable.kjf(1874082313) + this.Green.ToString() + StringTable.kjf(1874082313) + this.Blue.ToString() + StringTable.kjf(1874082313) + this.Transparency.ToString() + StringTable.kjf(1874119910);
		}
	}

	/// <summary>
	/// Keeps only the lengths of the streams, not the streams themselves, so the diagnostic text
	/// stays valid after they are disposed.
	/// </summary>
	public sealed class GeometryExportException : Exception
	{
		private readonly long[] streamLengths;

		private readonly long xmlLength;

		public GeometryExportException(MemoryStream[] streams, MemoryStream xmlStream)
		{
			this.streamLengths = streams.Select(stream => stream.Length).ToArray<long>();
			this.xmlLength = xmlStream.Length;
		}

		public GeometryExportException(MemoryStream[] streams, MemoryStream xmlStream, string message)
			: base(message)
		{
			this.streamLengths = streams.Select(stream => stream.Length).ToArray<long>();
			this.xmlLength = xmlStream.Length;
		}

		public GeometryExportException(MemoryStream[] streams, MemoryStream xmlStream, string message, Exception innerException)
			: base(message, innerException)
		{
			this.streamLengths = streams.Select(stream => stream.Length).ToArray<long>();
			this.xmlLength = xmlStream.Length;
		}

		public override string ToString()
		{
			return StringTable.kjf(1874187916) + string.Join<long>(StringTable.kjf(1874082313), this.streamLengths) + StringTable.kjf(1874187856) + this.xmlLength.ToString() + StringTable.kjf(1874187886) + base.ToString();
		}
	}

	public sealed class StreamWriter2
	{
		public BinaryWriter Writer;

		public GeometryExporter.BufferViewType Kind;

		/// <summary>
		/// Position and length are cast to int. The 700,000,000-byte limit in WriterPool keeps them
		/// well inside int range.
		/// </summary>
		public int GetPosition()
		{
			return (int)this.Writer.BaseStream.Position;
		}

		public int GetLength()
		{
			return (int)this.Writer.BaseStream.Length;
		}

		public void CloseWriter()
		{
			this.Writer.Close();
			this.Writer.Dispose();
		}
	}

	private sealed class GeometryChunk
	{
		public List<GeometryExporter.RenderStyle> Styles = new List<GeometryExporter.RenderStyle>();

		public List<int> Indices = new List<int>();

		public List<XYZ> Vertices = new List<XYZ>();
	}

	/// <summary>
	/// Equality uses IsAlmostEqualTo. The hash XORs the exact component hashes.
	/// </summary>
	public sealed class XyzComparer : EqualityComparer<XYZ>
	{
		public override int GetHashCode(XYZ point)
		{
			return point.X.GetHashCode() ^ point.Y.GetHashCode() ^ point.Z.GetHashCode();
		}

		public override bool Equals(XYZ left, XYZ right)
		{
			return left.IsAlmostEqualTo(right);
		}
	}

	/// <summary>
	/// Owns the buffer streams. With separateIndexBuffers true it starts with one stream each for
	/// short, int and short-quad indices; otherwise it starts with a single Vertices stream.
	/// Dispose closes every writer and empties the list.
	/// </summary>
	public sealed class WriterPool : IDisposable
	{
		public List<GeometryExporter.StreamWriter2> Writers = new List<GeometryExporter.StreamWriter2>();

		public WriterPool(bool separateIndexBuffers)
		{
			if (separateIndexBuffers)
			{
				this.Writers.Add(new GeometryExporter.StreamWriter2
				{
					Kind = GeometryExporter.BufferViewType.ShortIndices,
					Writer = new BinaryWriter(new MemoryStream())
				});
				this.Writers.Add(new GeometryExporter.StreamWriter2
				{
					Kind = GeometryExporter.BufferViewType.IntIndices,
					Writer = new BinaryWriter(new MemoryStream())
				});
				this.Writers.Add(new GeometryExporter.StreamWriter2
				{
					Kind = GeometryExporter.BufferViewType.ShortQuadIndices,
					Writer = new BinaryWriter(new MemoryStream())
				});
				return;
			}
			this.Writers.Add(new GeometryExporter.StreamWriter2
			{
				Writer = new BinaryWriter(new MemoryStream())
			});
		}

		public GeometryExporter.StreamWriter2 GetWriter(int index)
		{
			return this.Writers[index];
		}

		public void Dispose()
		{
			foreach (GeometryExporter.StreamWriter2 writer in this.Writers)
			{
				writer.CloseWriter();
			}
			this.Writers.Clear();
		}

		/// <summary>
		/// Searches from the end, so the newest overflow stream is chosen. If no stream has the
		/// requested kind, it falls back to the last Vertices stream, then to the last stream.
		/// </summary>
		public int FindWriterIndex(GeometryExporter.BufferViewType kind)
		{
			for (int i = this.Writers.Count - 1; i >= 0; i--)
			{
				if (this.Writers[i].Kind == kind)
				{
					return i;
				}
			}
			for (int j = this.Writers.Count - 1; j >= 0; j--)
			{
				if (this.Writers[j].Kind == GeometryExporter.BufferViewType.Vertices)
				{
					return j;
				}
			}
			return this.Writers.Count - 1;
		}

		/// <summary>
		/// Starts a new stream when adding size bytes would pass 700,000,000. Example: length
		/// 699,999,000 plus 2,000 bytes opens a new stream. The new stream copies the found
		/// stream's kind, which is Vertices when the fallback was used.
		/// </summary>
		public int GetWriterWithRoom(int size, GeometryExporter.BufferViewType kind)
		{
			int index = this.FindWriterIndex(kind);
			if (this.Writers[index].GetLength() + size > 700000000)
			{
				GeometryExporter.StreamWriter2 writer = new GeometryExporter.StreamWriter2();
				writer.Writer = new BinaryWriter(new MemoryStream());
				writer.Kind = this.Writers[index].Kind;
				this.Writers.Add(writer);
				index = this.Writers.Count - 1;
			}
			return index;
		}
	}

	/// <summary>
	/// Integer cell key for AppendPoints; the default struct equality compares all three fields.
	/// </summary>
	private struct ScaledPoint
	{
		public int ScaledY;

		public int ScaledZ;

		public int ScaledX;
	}

	/// <summary>
	/// The three array fields share one offset, so a byte buffer can be read and changed as shorts
	/// or ints without copying.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Pack = 2)]
	private sealed class BufferView
	{
		[FieldOffset(0)]
		public byte[] Bytes;

		[FieldOffset(0)]
		public short[] Shorts;

		[FieldOffset(0)]
		public int[] Ints;
	}
}
