/*
 * Exports the geometry of a Revit document, optionally limited to one view, into a package made of
 * one XML part and one or more binary parts. ExportScene sets up geometry options and calls
 * CollectGeometry, which walks the elements and picks a material for each. ProcessGeometry,
 * TessellateSolid and AddMeshTriangles then turn solids and meshes into triangles grouped into
 * MeshBatch objects by appearance. Each batch then has its vertices welded and is written by
 * WriteBatch as XML elements pointing at byte offsets in a StreamSet, after which
 * WriteStringTables delta-encodes integer streams and SavePackage zips everything. The warnings
 * text, warned-material set, export view and invertZ flag are per-export instance state, so
 * overlapping exports on one instance would share them.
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
using System.Xml;
using System.Xml.Linq;
using Autodesk.Revit.DB;

public sealed partial class SceneExporter
{
    /// <summary>
    /// Set by ExportScene and read by WriteBatch, which negates the Revit Z component of every
    /// vertex and swaps two indices of every triangle when it is true.
    /// </summary>
    private bool invertZ;
    /// <summary>
    /// When null, IsHiddenByCategory never hides anything by category, so the whole element set's
    /// visible geometry is exported.
    /// </summary>
    private View exportView;
    /// <summary>
    /// A label obtained through LabelUtils and used as a ParametersMap key, so the lookup matches
    /// the parameter's display name rather than a built-in id.
    /// </summary>
    private readonly string systemTypeLabel = LabelUtils.GetLabelFor(BuiltInParameter.RBS_DUCT_PIPE_SYSTEM_TYPE_PARAM);
    private readonly string systemNameLabel = LabelUtils.GetLabelFor(BuiltInParameter.RBS_SYSTEM_NAME_PARAM);
    /// <summary>
    /// When non-null, one key per triangle is gathered into each batch's FaceIds and written as
    /// "objids"; when null the per-element key delegate is never invoked.
    /// </summary>
    public CategoryIdResolver KeyProvider;
    /// <summary>
    /// Optional collaborator: it receives CacheSolid for every solid that produced triangles and
    /// MarkFailed for elements whose geometry includes meshes or other non-curve, non-solid
    /// objects.
    /// </summary>
    public SolidFaceCache Progress;
    /// <summary>
    /// Accumulated warning text for the current export, created lazily by GetWarnings.
    /// </summary>
    private string warnings;
    /// <summary>
    /// Material names that already produced a warning, so each name adds at most one warning line
    /// per export.
    /// </summary>
    private HashSet<string> warnedMaterials;

    public SceneExporter()
    {
    }

    /// <summary>
    /// Built with user overrides disabled, so the "transpar" attribute always uses a period as
    /// decimal separator, whatever the machine's culture.
    /// </summary>
    public static NumberFormatInfo InvariantFormat = new CultureInfo("en-US", false).NumberFormat;

    /// <summary>
    /// Appends points to output with their components reordered as (Y, Z, X). With a non-zero
    /// scale, each coordinate is multiplied by scale and truncated toward zero to an int key; a
    /// point whose key is already in seen is dropped, otherwise the snapped value key/scale is
    /// stored. Example: scale 100 and X 1.237 give key 123 and stored 1.23; -1.237 gives -123.
    /// Because seen is passed in, duplicates are removed across calls. With scale 0 every point is
    /// added unsnapped and seen is not touched.
    /// </summary>
    private void AddSnappedPoints(List<XYZ> points, List<XYZ> output, float scale, HashSet<ScaledPointKey> seen)
    {
        if (scale == 0f)
        {
            foreach (XYZ point in points)
            {
                output.Add(new XYZ(point.Y, point.Z, point.X));
            }
        }
        else
        {
            foreach (XYZ point in points)
            {
                ScaledPointKey key = default(ScaledPointKey);
                key.Y = (int)(point.Y * scale);
                key.Z = (int)(point.Z * scale);
                key.X = (int)(point.X * scale);
                if (!seen.Contains(key))
                {
                    seen.Add(key);
                    // int divided by float is a float division, so the snapped value carries float
                    // precision before it is widened to double.
                    output.Add(new XYZ((double)(key.Y / scale), (double)(key.Z / scale), (double)(key.X / scale)));
                }
            }
        }
    }

    // Check if face is curved
    private bool IsCurvedFace(Face face)
    {
        // The answer becomes the DoubleSided flag of the batch chosen in TessellateSolid, so faces
        // of these four kinds never share a batch with other faces, and WriteBatch marks those
        // batches with materialsource link_material.
        if (face is CylindricalFace)
        {
            return true;
        }
        if (face is ConicalFace)
        {
            return true;
        }
        if (face is HermiteFace)
        {
            return true;
        }
        return face is RevolvedFace;
    }

    /// <summary>
    /// Never returns null: before any warning has been recorded it returns an empty string.
    /// </summary>
    public string GetWarnings()
    {
        if (warnings == null)
        {
            warnings = string.Empty;
        }
        return warnings;
    }

    /// <summary>
    /// Passing null clears the warnings; the next GetWarnings call recreates an empty string.
    /// </summary>
    private void SetWarnings(string value)
    {
        warnings = value;
    }

    private HashSet<string> GetWarnedMaterials()
    {
        if (warnedMaterials == null)
        {
            warnedMaterials = new HashSet<string>();
        }
        return warnedMaterials;
    }

    /// <summary>
    /// Passing null clears the set; GetWarnedMaterials recreates an empty one on next use.
    /// </summary>
    private void SetWarnedMaterials(HashSet<string> value)
    {
        warnedMaterials = value;
    }

    /// <summary>
    /// Returns the total number of triangles written, counted after collection, which includes the
    /// mirrored back-side copies added for two-sided faces. transparentArea receives the summed
    /// area of triangles in transparent batches. Order matters: geometry is collected, string
    /// tables are appended to the XML root, the XML is serialized to memory, and only then is the
    /// package written, because the stream tables and package both need the final stream contents.
    /// Streams are disposed in the finally block even when any step throws.
    /// </summary>
    public int ExportScene(Document document, string filePath, bool invertZ, bool regenerate, View view, out double transparentArea, List<XYZ> pointCloud, float pointScale, XYZ offset, SolidFaceCache progress)
    {
        // Both per-export collections are reset so warnings from an earlier export on the same
        // instance do not carry over.
        SetWarnings(null);
        SetWarnedMaterials(null);
        Progress = progress;
        exportView = view;
        FileLogger.Info("Starting R3D export", null);
        if (regenerate)
        {
            document.Regenerate();
        }
        this.invertZ = invertZ;
        // Geometry is read without references and without non-visible objects; when a view is
        // given the geometry is taken as that view presents it.
        Options options = document.Application.Create.NewGeometryOptions();
        if (options != null)
        {
            options.ComputeReferences = false;
            options.IncludeNonVisibleObjects = false;
            if (view != null)
            {
                options.View = view;
            }
        }
        XDocument xdocument = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), Array.Empty<object>());
        XElement root = new XElement("r3d");
        xdocument.Add(root);
        using (MemoryStream xmlStream = new MemoryStream())
        {
            // Passing false creates a single stream; ReserveBytes adds more streams only when a
            // stream would grow past 700,000,000 bytes.
            StreamSet streams = new StreamSet(false);
            try
            {
                int triangleCount = CollectGeometry(document, xdocument, options, root, streams, view, out transparentArea, pointCloud, pointScale, offset);
                // Must run after every batch has been written, because it flushes each writer and
                // rewrites the stream buffers in place, and its stringTable elements must be in
                // the tree before it is saved.
                WriteStringTables(root, streams);
                // The XML is written as UTF-8, matching its declaration.
                XmlTextWriter writer = new XmlTextWriter(xmlStream, new UTF8Encoding(false));
                xdocument.Save(writer);
                writer.Flush();
                FileLogger.Info("R3D temp Xml file generated", null);
                // The binary streams must still be open here; ChunkStream.CloseStream closes their
                // writers, which is why disposal waits for the finally block.
                SavePackage(streams, xmlStream, filePath);
                return triangleCount;
            }
            finally
            {
                streams.Dispose();
            }
        }
    }

    /// <summary>
    /// Works in three phases. First it writes ObjectDef property records for lighting fixtures,
    /// lighting devices and one more built-in category given by numeric id, searched over the whole
    /// document regardless of the view. Then it visits every non-type element (limited to the view
    /// when one is given), chooses a material and tessellates its geometry into batches. Finally it
    /// welds each batch's vertices, accumulates transparent area, names unnamed batches, writes
    /// them and optionally feeds the point cloud.
    /// </summary>
    private int CollectGeometry(Document document, XDocument xdocument, Options options, XElement root, StreamSet streams, View view, out double transparentArea, List<XYZ> pointCloud, float pointScale, XYZ offset)
    {
        // One OffsetContext is shared by every ElementContext so GetElementKey can reach this
        // exporter's KeyProvider; its Offset is assigned only after collection, before the
        // vertices are used.
        OffsetContext offsetContext = new OffsetContext();
        offsetContext.Owner = this;
        FilteredElementCollector collector = (view != null) ? new FilteredElementCollector(document, view.Id) : new FilteredElementCollector(document);
        List<MeshBatch> batches = new List<MeshBatch>();
        List<GeometryChunk> chunks = new List<GeometryChunk>();
        // Counter for names given to unnamed batches: Object_0, Object_1 and so on, in batch
        // creation order.
        int objectIndex = 0;
        FilteredElementCollector propertyCollector = new FilteredElementCollector(document);
        foreach (Element propertyElement in propertyCollector.OfCategory(BuiltInCategory.OST_LightingFixtures).UnionWith(new FilteredElementCollector(document).OfCategory(BuiltInCategory.OST_LightingDevices).UnionWith(new FilteredElementCollector(document).OfCategory((BuiltInCategory)(-2000520)))))
        {
            WriteObjectProperties(root, propertyElement);
        }
        GC.Collect();
        Transform transform = Transform.Identity;
        // In a family document, geometry is shifted by the position of the reference planes that
        // have a non-zero "Is Reference" parameter. Each such plane adds its origin weighted
        // component-wise by the absolute value of its normal. Example: a plane with normal (1,0,0)
        // and origin (2,5,7) adds (2,0,0); another with normal (0,0,1) and origin (3,4,1) adds
        // (0,0,1); the transform origin becomes (-2,0,-1). Two planes with the same normal both
        // add, so their offsets sum.
        if (document.IsFamilyDocument)
        {
            XYZ origin = new XYZ(0.0, 0.0, 0.0);
            foreach (Element element in new FilteredElementCollector(document).OfClass(typeof(ReferencePlane)))
            {
                ReferencePlane referencePlane = element as ReferencePlane;
                // Planes lacking a parameter named exactly "Is Reference", or with value 0,
                // contribute nothing.
                Parameter isReference = referencePlane.ParametersMap.Contains("Is Reference") ? referencePlane.ParametersMap["Is Reference"] : null;
                if (isReference != null && isReference.AsInteger() != 0)
                {
                    XYZ planeOrigin = referencePlane.GetPlane().Origin;
                    XYZ normal = referencePlane.GetPlane().Normal;
                    origin += new XYZ(planeOrigin.X * Math.Abs(normal.X), planeOrigin.Y * Math.Abs(normal.Y), planeOrigin.Z * Math.Abs(normal.Z));
                }
            }
            transform.Origin = -origin;
        }
        // When view is null, calling GetFilters throws a NullReferenceException, which the empty
        // catch absorbs, leaving this empty list; filters are passed on reversed.
        List<ParameterFilterElement> filters = new List<ParameterFilterElement>();
        try
        {
            filters = GetParameterFilters(view.GetFilters(), document, true);
        }
        catch
        {
        }
        // May be null when the lookup threw; every use below checks for null before reading it.
        Dictionary<string, Material> systemMaterials = GetSystemTypeMaterials(document);
        using (IEnumerator<Element> enumerator = collector.WhereElementIsNotElementType().GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                // A new context per element, so the key delegate handed to ProcessGeometry
                // captures the element being processed.
                ElementContext context = new ElementContext();
                context.Exporter = offsetContext;
                context.Element = enumerator.Current;
                if (context.Element != null)
                {
                    bool useSystemMaterial = false;
                    bool isInsulation = false;
                    try
                    {
                        // Elements whose category name is "Pipe Insulations" get only an ObjectDef
                        // property record below and contribute no geometry; any failure reading
                        // the name aborts the export with the element and category ids in the
                        // message.
                        isInsulation = context.Element?.Category?.Name == "Pipe Insulations";
                    }
                    catch (Exception ex)
                    {
                        throw new ExportHelper.RevitExportJob.ExportException(string.Format("Exception retrieving insulation name for element {0}: {1}", context.Element?.Id, ex.Message) + string.Format("; category {0}", context.Element?.Category?.Id));
                    }
                    if (context.Element?.Category != null & isInsulation)
                    {
                        WriteObjectProperties(root, context.Element);
                    }
                    else
                    {
                        GeometryElement geometryElement = context.Element.get_Geometry(options);
                        // Geometry is skipped when Revit returns none, when it is not visible, or,
                        // in a family document, when the element is a HostObject.
                        if (geometryElement != null && geometryElement.Visibility == Visibility.Visible && (!document.IsFamilyDocument || !(context.Element is HostObject)))
                        {
                            Material material = null;
                            // The view override is resolved once per element and passed down to
                            // GetBatch, where it is combined with the material into the batch
                            // appearance.
                            PaletteColor viewOverride = RevitHelpers.ResolveViewOverride(document, view, filters, context.Element);
                            try
                            {
                                // Get MEP System Type material
                                ElementId systemTypeId = context.Element.ParametersMap.Contains(systemTypeLabel) ? context.Element.ParametersMap[systemTypeLabel]?.AsElementId() : null;
                                // Material priority is: the material of the element's own MEP
                                // system type, then the system type of its connectors, then the
                                // element's material parameter; ProcessGeometry later adds
                                // geometry, style and category fallbacks when this stays null.
                                if (systemTypeId != null)
                                {
                                    string systemTypeName = document.GetElement(systemTypeId)?.Name;
                                    if (systemTypeName != null && systemMaterials != null && systemMaterials.ContainsKey(systemTypeName))
                                    {
                                        Material systemMaterial;
                                        systemMaterials.TryGetValue(systemTypeName, out systemMaterial);
                                        if (systemMaterial != null)
                                        {
                                            material = systemMaterial;
                                            useSystemMaterial = true;
                                        }
                                    }
                                }
                                // Get first connected MEP System Type material
                                if (material == null)
                                {
                                    // Only family instances with an MEP model and at least one
                                    // connector reach the connector search.
                                    MEPModel mepModel = (context.Element as FamilyInstance)?.MEPModel;
                                    if (mepModel != null && systemMaterials != null)
                                    {
                                        ConnectorManager connectorManager = mepModel.ConnectorManager;
                                        if (connectorManager != null && connectorManager.Connectors.Size > 0)
                                        {
                                            ConnectorSetIterator connectorIterator = connectorManager.Connectors.ForwardIterator();
                                            // The element's system-name parameter is cut at its
                                            // first comma or space and trimmed; for example "SA 1,
                                            // SA 2" gives "SA". A missing parameter or value
                                            // leaves systemName null, which skips the loop below.
                                            string systemName = context.Element.ParametersMap.Contains(systemNameLabel) ? context.Element.ParametersMap[systemNameLabel]?.AsString()?.Split(new char[]
                                            {
                                                ',',
                                                ' '
                                            })[0].Trim() : null;
                                            // For each connector with a typed system, the first
                                            // space-delimited word of the system's name is
                                            // compared with systemName. A mismatch clears the
                                            // material and stops; a match sets the material to
                                            // that system type's entry, so when several connectors
                                            // match, the last one wins.
                                            while (systemName != null && connectorIterator.MoveNext())
                                            {
                                                Connector connector = connectorIterator.Current as Connector;
                                                if (!(connector?.MEPSystem?.GetTypeId() == null))
                                                {
                                                    if (connector.MEPSystem.Name.Split(new char[]
                                                    {
                                                        ' '
                                                    })[0] != systemName)
                                                    {
                                                        material = null;
                                                        useSystemMaterial = false;
                                                        break;
                                                    }
                                                    string key = document.GetElement(connector.MEPSystem.GetTypeId()).Name;
                                                    Material connectedMaterial;
                                                    // When the type name is not in the dictionary,
                                                    // connectedMaterial comes back null while
                                                    // useSystemMaterial is still set true; the parameter
                                                    // fallback below then runs because material is null.
                                                    systemMaterials.TryGetValue(key, out connectedMaterial);
                                                    material = connectedMaterial;
                                                    useSystemMaterial = true;
                                                }
                                            }
                                        }
                                    }
                                }
                                if (material == null)
                                {
                                    // The parameter name comes from StringResolver; its value is
                                    // treated as an element id and kept only if that element is a
                                    // Material.
                                    Parameter materialParameter = context.Element.ParametersMap.Contains(StringResolver.Resolve(539530596)) ? context.Element.ParametersMap[StringResolver.Resolve(539530596)] : null;
                                    if (materialParameter != null)
                                    {
                                        material = document.GetElement(materialParameter.AsElementId()) as Material;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                            // useSystemMaterial is passed as overrideMaterial, so when it is true
                            // TessellateSolid ignores per-face materials and uses this one.
                            // Recursion starts at depth 0 with the family-origin transform.
                            ProcessGeometry(document, geometryElement, ElementIdExtensions.ToLong(context.Element.Id), new Func<int>(context.GetElementKey), batches, transform, context.Element?.Category, material, useSystemMaterial, viewOverride, chunks, 0);
                        }
                    }
                }
            }
        }
        // Any exception thrown in the material lookup above is swallowed, leaving whatever
        // material had been found so far, possibly null.
        int triangleCount = 0;
        transparentArea = 0.0;
        HashSet<ScaledPointKey> seenPoints = new HashSet<ScaledPointKey>();
        // The offset is given in output axis order; WriteBatch writes (Y, Z, X), so the offset is
        // stored as (Z, X, Y) to come out unchanged. Example: offset (1,2,3) is added to
        // Revit-ordered vertices as (3,1,2) and appears as (1,2,3) after WriteBatch reorders them.
        offsetContext.Offset = (offset != null) ? new XYZ(offset.Z, offset.X, offset.Y) : XYZ.Zero;
        GC.Collect();
        foreach (MeshBatch batch in batches)
        {
            // Batches without triangle indices are not welded, named or written and do not consume
            // an Object_ number.
            if (CollectionHelpers.HasItems<int>(batch.TriangleIndices))
            {
                triangleCount += batch.TriangleIndices.Count / 3;
                // Vertices equal under XyzComparer are merged: indices are rewritten in place to
                // point into uniqueVertices in first-seen order.
                Dictionary<XYZ, int> vertexLookup = new Dictionary<XYZ, int>(new XyzComparer());
                List<XYZ> uniqueVertices = new List<XYZ>();
                XYZ firstCorner = XYZ.Zero;
                XYZ secondCorner = XYZ.Zero;
                for (int i = 0; i < batch.TriangleIndices.Count; i++)
                {
                    XYZ vertex = batch.Vertices[batch.TriangleIndices[i]] + offsetContext.Offset;
                    // Transparent area is summed only for batches with a set appearance whose
                    // transparency is above zero. Each triangle's area is half the length of the
                    // cross product of two edges. Example: corners (0,0,0), (1,0,0) and (0,1,0)
                    // give cross product (0,0,1), so area 0.5; vertices are in metres, so the
                    // total is in square metres.
                    if (batch.Appearance != Appearance.Unset && batch.Appearance.Transparency > 0)
                    {
                        int corner = i % 3;
                        if (corner == 0)
                        {
                            firstCorner = vertex;
                        }
                        else if (corner == 1)
                        {
                            secondCorner = vertex;
                        }
                        else if (corner == 2)
                        {
                            transparentArea += (secondCorner - firstCorner).CrossProduct(vertex - firstCorner).GetLength() * 0.5;
                        }
                    }
                    int vertexIndex;
                    if (!vertexLookup.TryGetValue(vertex, out vertexIndex))
                    {
                        vertexIndex = uniqueVertices.Count;
                        vertexLookup.Add(vertex, vertexIndex);
                        uniqueVertices.Add(vertex);
                    }
                    batch.TriangleIndices[i] = vertexIndex;
                }
                // From here on the batch holds only welded vertices, so WriteBatch and the point
                // cloud see each position once.
                batch.Vertices = uniqueVertices;
                // Names start empty on every MeshBatch, so every batch not named elsewhere gets an
                // Object_ number here.
                if (batch.BatchName == string.Empty)
                {
                    string prefix = "Object_";
                    int index = objectIndex;
                    objectIndex = index + 1;
                    batch.BatchName = prefix + index.ToString();
                }
                WriteBatch(batch, root, streams);
                if (pointCloud != null)
                {
                    // The point cloud receives welded vertices with the offset already applied,
                    // deduplicated across all batches through the shared seenPoints set.
                    AddSnappedPoints(uniqueVertices, pointCloud, pointScale, seenPoints);
                }
            }
        }
        return triangleCount;
    }

    /// <summary>
    /// Maps each MEP system type name to its material. The first type with a given name wins, and
    /// types whose material id resolves to no Material are left out. Any exception returns null
    /// instead of a partial dictionary.
    /// </summary>
    private Dictionary<string, Material> GetSystemTypeMaterials(Document document)
    {
        Dictionary<string, Material> result;
        try
        {
            Dictionary<string, Material> dictionary = new Dictionary<string, Material>();
            foreach (MEPSystemType mepSystemType in from el in new FilteredElementCollector(document).OfClass(typeof(MEPSystemType)).WhereElementIsElementType()
                                                    select el as MEPSystemType into systems
                                                    where systems != null
                                                    select systems)
            {
                Material material = document.GetElement(mepSystemType.MaterialId) as Material;
                if (material != null && !dictionary.ContainsKey(mepSystemType.Name))
                {
                    dictionary[mepSystemType.Name] = material;
                }
            }
            result = dictionary;
        }
        catch (Exception)
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Resolves filter ids to elements and keeps only ParameterFilterElement instances, so ids that
    /// resolve to nothing or to another kind are dropped; reverse flips the order of those kept.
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
    /// Appends the mesh's triangles to the batch lists and returns how many triangles were added,
    /// mirrored copies included. When the mesh has more vertices than triangle corners, each corner
    /// is copied as a new vertex, so unused mesh vertices are not added. Otherwise all mesh
    /// vertices are appended once after the indices, each index being offset by the vertex count
    /// taken before appending. Example: with 10 vertices already present, triangle (0,1,2) becomes
    /// (10,11,12) and the mesh vertices land at positions 10 onward. Points are transformed, then
    /// converted from feet to metres.
    /// </summary>
    private int AddMeshTriangles(Mesh mesh, Func<int> keySelector, List<XYZ> vertices, List<int> indices, List<int> faceIds, Transform transform, bool twoSided)
    {
        // A triangle gets a back-side copy only when the caller asks for it and the plugin
        // settings allow two-sided polygons.
        twoSided &= Calbedex.Plugins.Revit.Settings.Instance.AllowTwoSidedPolygons;
        int count = 0;
        if (mesh != null)
        {
            if (mesh.NumTriangles * 3 < mesh.Vertices.Count)
            {
                for (int i = 0; i < mesh.NumTriangles; i++)
                {
                    MeshTriangle meshTriangle = mesh.get_Triangle(i);
                    for (int j = 0; j < 3; j++)
                    {
                        XYZ vertex = meshTriangle.get_Vertex(j);
                        indices.Add(vertices.Count);
                        vertices.Add(GeometryConversion.ConvertFeetToMetres(transform.OfPoint(vertex)));
                    }
                    // One key per triangle, and only when KeyProvider is set, so FaceIds stays
                    // parallel to the triangles of the batch.
                    if (KeyProvider != null)
                    {
                        faceIds.Add(keySelector());
                    }
                    count++;
                    if (twoSided)
                    {
                        // The copy reuses the three corners just added in the order first, third,
                        // second, reversing the winding. Example: n-3, n-2, n-1 becomes n-3, n-1,
                        // n-2.
                        indices.Add(vertices.Count - 3);
                        indices.Add(vertices.Count - 1);
                        indices.Add(vertices.Count - 2);
                        if (KeyProvider != null)
                        {
                            faceIds.Add(keySelector());
                        }
                        count++;
                    }
                }
            }
            else
            {
                for (int k = 0; k < mesh.NumTriangles; k++)
                {
                    MeshTriangle meshTriangle = mesh.get_Triangle(k);
                    for (int j = 0; j < 3; j++)
                    {
                        // vertices.Count does not change inside this loop, so every index shares
                        // the same base offset.
                        indices.Add((int)meshTriangle.get_Index(j) + vertices.Count);
                    }
                    if (KeyProvider != null)
                    {
                        faceIds.Add(keySelector());
                    }
                    count++;
                    if (twoSided)
                    {
                        indices.Add((int)meshTriangle.get_Index(0) + vertices.Count);
                        indices.Add((int)meshTriangle.get_Index(2) + vertices.Count);
                        indices.Add((int)meshTriangle.get_Index(1) + vertices.Count);
                        if (KeyProvider != null)
                        {
                            faceIds.Add(keySelector());
                        }
                        count++;
                    }
                }
                foreach (XYZ vertex in mesh.Vertices)
                {
                    vertices.Add(GeometryConversion.ConvertFeetToMetres(transform.OfPoint(vertex)));
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Returns true only when an export view exists, the style's category allows visibility control
    /// in that view and the view hides that category. Objects with no style, an invalid style id or
    /// no valid category count as visible. Any exception returns true, so the object is treated as
    /// hidden and skipped.
    /// </summary>
    public bool IsHiddenByCategory(Document document, GeometryObject geometryObject)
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
                Category category = (graphicsStyle != null) ? graphicsStyle.GraphicsStyleCategory : null;
                if (category == null || graphicsStyle.GraphicsStyleCategory.Id == ElementId.InvalidElementId)
                {
                    result = false;
                }
                else
                {
                    result = exportView != null && (graphicsStyle.GraphicsStyleCategory.get_AllowsVisibilityControl(exportView) & exportView.GetCategoryHidden(graphicsStyle.GraphicsStyleCategory.Id));
                }
            }
        }
        catch (Autodesk.Revit.Exceptions.ArgumentException)
        {
            result = true;
        }
        catch (Exception)
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Skips the whole solid when its category is hidden. For each face, the element material is
    /// used when the face has none or overrideMaterial is set; the face is triangulated at
    /// levelOfDetail and added to the batch for that material, override and curvature. A failure on
    /// one face is swallowed so other faces continue. The solid is cached in Progress only if at
    /// least one triangle was produced.
    /// </summary>
    private int TessellateSolid(Document document, Solid solid, long elementId, Func<int> keySelector, List<MeshBatch> batches, Transform transform, Category category, Material elementMaterial, bool overrideMaterial, PaletteColor viewOverride, float levelOfDetail)
    {
        int result = 0;
        try
        {
            if (IsHiddenByCategory(document, solid))
            {
                return 0;
            }
            foreach (Face face in solid.Faces)
            {
                try
                {
                    Material faceMaterial = RevitHelpers.GetFaceMaterial(document, face);
                    Material material = (faceMaterial == null | overrideMaterial) ? elementMaterial : faceMaterial;
                    bool isCurvedFace = IsCurvedFace(face);

                    // Tesselate face using revit and add resulting triangles to mesh
                    Mesh mesh = face.Triangulate(levelOfDetail);
                    if (mesh != null)
                    {
                        // Curved faces choose a batch with DoubleSided set; face.IsTwoSided
                        // decides whether mirrored copies are added.
                        MeshBatch batch = GetBatch(batches, material, viewOverride, isCurvedFace);
                        result += AddMeshTriangles(mesh, keySelector, batch.Vertices, batch.TriangleIndices, batch.FaceIds, transform, face.IsTwoSided);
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
        if (result > 0)
        {
            Progress?.CacheSolid(elementId, solid, transform);
        }
        return result;
    }

    /// <summary>
    /// Recursively walks a geometry element and returns the triangles produced. Material fallback
    /// for the whole element is the geometry's own material element, then the element material,
    /// then the element category's material. Each object then prefers its mesh material, then its
    /// graphics style category's material, then that fallback. Nested instances recurse with depth
    /// + 1.
    /// </summary>
    private int ProcessGeometry(Document document, GeometryElement geometry, long elementId, Func<int> keySelector, List<MeshBatch> batches, Transform transform, Category elementCategory, Material elementMaterial, bool overrideMaterial, PaletteColor viewOverride, List<GeometryChunk> chunks, int depth)
    {
        if (geometry == null)
        {
            return 0;
        }
        int count = 0;
        Material fallbackMaterial = geometry.MaterialElement;
        if (fallbackMaterial == null)
        {
            fallbackMaterial = elementMaterial;
        }
        if (fallbackMaterial == null && elementCategory != null)
        {
            fallbackMaterial = elementCategory.Material;
        }
        foreach (GeometryObject geometryObject in geometry)
        {
            // Objects hidden by category are skipped before their visibility flag is even checked.
            if (IsHiddenByCategory(document, geometryObject))
            {
                continue;
            }
            GraphicsStyle graphicsStyle = document.GetElement(geometryObject.GraphicsStyleId) as GraphicsStyle;
            Material objectMaterial = null;
            Category objectCategory = null;
            Mesh mesh = geometryObject as Mesh;
            if (mesh != null)
            {
                objectMaterial = RevitHelpers.GetMeshMaterial(document, mesh);
            }
            if (objectMaterial == null)
            {
                if (graphicsStyle?.GraphicsStyleCategory != null)
                {
                    objectCategory = graphicsStyle.GraphicsStyleCategory;
                    if (objectCategory.Material != null)
                    {
                        objectMaterial = objectCategory.Material;
                    }
                }
            }
            if (objectMaterial == null)
            {
                objectMaterial = fallbackMaterial;
            }
            if (objectCategory == null)
            {
                objectCategory = elementCategory;
            }
            // Invisible objects contribute nothing and are not reported to Progress.
            if (geometryObject.Visibility == Visibility.Visible)
            {
                // While the accumulated transform's Scale is below 20, instance geometry is
                // fetched scaled by 0.04 and the child transform's basis scaled by 25, so the
                // product keeps the original size. Example: at top level the identity transform
                // has Scale 1, so children see Scale 25; solids inside are then triangulated at
                // 0.4 and a nested instance, seeing Scale 25, is fetched unscaled.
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
                            BoundingBoxXYZ scaledBox = instanceGeometry.GetBoundingBox();
                            double scaledLength = (scaledBox.Max - scaledBox.Min).GetLength();
                            // The unscaled geometry is compared only when the scaled bounding-box
                            // diagonal lies strictly between 0.03 and 10,000,000. If Scale is
                            // below 20 and ten times the scaled diagonal exceeds the unscaled
                            // diagonal, the unscaled geometry is used and the extra 25 factor is
                            // undone with 0.04.
                            if (scaledLength > 0.03 && scaledLength < 10000000.0)
                            {
                                GeometryElement unscaledGeometry = geometryInstance.GetInstanceGeometry(Transform.Identity);
                                if (unscaledGeometry != null)
                                {
                                    BoundingBoxXYZ unscaledBox = unscaledGeometry.GetBoundingBox();
                                    double unscaledLength = (unscaledBox.Max - unscaledBox.Min).GetLength();
                                    if (transform.Scale < 20.0 && scaledLength * 10.0 > unscaledLength)
                                    {
                                        instanceGeometry = unscaledGeometry;
                                        childTransform = childTransform.ScaleBasis(0.04);
                                    }
                                }
                            }
                        }
                        int instanceCount = ProcessGeometry(document, instanceGeometry, elementId, keySelector, batches, childTransform, objectCategory, objectMaterial, overrideMaterial, viewOverride, chunks, depth + 1);
                        count += instanceCount;
                        // The instance itself is fully handled by the recursion, so it is never
                        // treated as a solid or mesh below.
                        continue;
                    }
                    catch (Autodesk.Revit.Exceptions.InternalException)
                    {
                        continue;
                    }
                    catch (Exception)
                    {
                        FileLogger.Error(string.Format("Geometry for element tid {0} could not be gathered", elementId), null);
                        throw;
                    }
                }
                Solid solid = geometryObject as Solid;
                if (solid != null)
                {
                    // A transform Scale above 10 selects triangulation detail 0.4, otherwise 0.3.
                    float levelOfDetail = (transform.Scale > 10.0) ? 0.4f : 0.3f;
                    int solidCount = TessellateSolid(document, solid, elementId, keySelector, batches, transform, objectCategory, objectMaterial, overrideMaterial, viewOverride, levelOfDetail);
                    count += solidCount;
                }
                else if (geometryObject is Mesh)
                {
                    Progress?.MarkFailed(elementId);
                    if (objectMaterial == null)
                    {
                        try
                        {
                            // Reflection reads a non-public instance property named Material when
                            // the mesh's runtime type has one; any failure leaves the material
                            // null.
                            PropertyInfo property = geometryObject.GetType().GetProperty("Material", BindingFlags.Instance | BindingFlags.NonPublic);
                            if (property != null)
                            {
                                objectMaterial = property.GetValue(geometryObject, null) as Material;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    MeshBatch batch = GetBatch(batches, objectMaterial, viewOverride, false);
                    // Meshes go to a batch without DoubleSided, and always request mirrored
                    // copies, subject to the plugin setting.
                    int meshCount = AddMeshTriangles(geometryObject as Mesh, keySelector, batch.Vertices, batch.TriangleIndices, batch.FaceIds, transform, true);
                    count += meshCount;
                }
                else if (!(geometryObject is Curve))
                {
                    Progress?.MarkFailed(elementId);
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Adds an ObjectDef child to root holding the element's point location in metres, when it has
    /// one, and one Property per parameter. PropVal is the string value or empty for non-string
    /// parameters; RVTval is the formatted value, and SetAttributeValue removes the attribute when
    /// that is null. ModelSource is always "Revit".
    /// </summary>
    private void WriteObjectProperties(XElement root, Element element)
    {
        XElement objectElement = new XElement("ObjectDef");
        root.Add(objectElement);
        LocationPoint locationPoint = element.Location as LocationPoint;
        if (locationPoint != null)
        {
            XYZ point = locationPoint.Point;
            objectElement.SetAttributeValue("RVTpos", GeometryConversion.FormatXYZInMetres(point));
        }
        foreach (Parameter parameter in element.Parameters)
        {
            string value = (parameter.AsString() != null) ? parameter.AsString() : string.Empty;
            string valueString = parameter.AsValueString();
            string name = parameter.Definition.Name;
            XElement propertyElement = new XElement("Property");
            propertyElement.SetAttributeValue("PropDefId", name);
            propertyElement.SetAttributeValue("PropVal", value);
            propertyElement.SetAttributeValue("RVTval", valueString);
            objectElement.Add(propertyElement);
        }
        objectElement.SetAttributeValue("ModelSource", "Revit");
    }

    /// <summary>
    /// Returns the first batch that matches the appearance, the DoubleSided flag, and, when a
    /// material is given, its shininess and smoothness, and that is still under 25,000,000 indices
    /// and 12,500,000 vertices; otherwise a new batch is added. With a null material, shininess and
    /// smoothness are not compared, so a batch created for a material of the same appearance can be
    /// reused. The size limits are checked only at selection time, so one added mesh can take a
    /// batch past them.
    /// </summary>
    private static MeshBatch GetBatch(List<MeshBatch> batches, Material material, PaletteColor viewOverride, bool hasOtherMaterialThanCurvedElement)
    {
        Appearance appearance = RevitHelpers.ToRenderColor(material, viewOverride);
        foreach (MeshBatch batch in batches)
        {
            bool matches = appearance == batch.Appearance;
            if (material != null)
            {
                matches &= (material.Shininess == batch.Shininess && material.Smoothness == batch.Smoothness);
            }
            matches &= (hasOtherMaterialThanCurvedElement == batch.DoubleSided);
            matches &= (batch.TriangleIndices.Count < 25000000 && batch.Vertices.Count < 12500000);
            if (matches)
            {
                return batch;
            }
        }
        MeshBatch created = new MeshBatch();
        created.Appearance = appearance;
        created.DoubleSided = hasOtherMaterialThanCurvedElement;
        // A batch created without a material keeps MaterialName null and shininess and smoothness
        // 0; WriteBatch then names its material from the appearance hex string.
        if (material != null)
        {
            created.Smoothness = material.Smoothness;
            created.Shininess = material.Shininess;
            created.MaterialName = material.Name;
        }
        batches.Add(created);
        return created;
    }

    /// <summary>
    /// Returns the first chunk holding fewer than 12,500,000 points, or a new chunk appended to the
    /// list.
    /// </summary>
    private static GeometryChunk GetChunk(List<GeometryChunk> chunks)
    {
        foreach (GeometryChunk chunk in chunks)
        {
            if (chunk.Points.Count < 12500000)
            {
                return chunk;
            }
        }
        GeometryChunk created = new GeometryChunk();
        chunks.Add(created);
        return created;
    }

    /// <summary>
    /// Writes an sv element for a point chunk: colours as packed 32-bit values, keys when
    /// KeyProvider is set, then the points as three floats in (Y, Z, X) order, 12 bytes each.
    /// </summary>
    private bool WriteChunk(GeometryChunk chunk, XElement root, StreamSet streams)
    {
        XElement shapeElement = new XElement("sv");
        root.Add(shapeElement);
        shapeElement.SetAttributeValue("sname", chunk.ChunkName);
        XElement dataElement = new XElement("sdata");
        shapeElement.Add(dataElement);
        XElement colorElement = new XElement("pnts");
        dataElement.Add(colorElement);
        Func<Appearance, int> colorKey = DelegateCache.ColorKeySelector;
        if (colorKey == null)
        {
            // Packs red, green, blue and transparency, each truncated to a byte, in that byte
            // order; on a little-endian machine (255,0,0,0) gives 255 and Unset, all -1, gives -1.
            colorKey = appearance =>
            {
                byte[] bytes = new byte[4];
                bytes[0] = (byte)appearance.Red;
                bytes[1] = (byte)appearance.Green;
                bytes[2] = (byte)appearance.Blue;
                bytes[3] = (byte)appearance.Transparency;
                return BitConverter.ToInt32(bytes, 0);
            };
            // Cached in a static field so the delegate is built once and reused by later calls.
            DelegateCache.ColorKeySelector = colorKey;
        }
        List<int> colorData = chunk.Appearances.Select(colorKey).ToList<int>();
        WriteIndices(colorElement, streams, false, colorData, false, true);
        if (KeyProvider != null)
        {
            XElement idsElement = new XElement("ids");
            dataElement.Add(idsElement);
            WriteIndices(idsElement, streams, false, chunk.AppearanceIndices, false, false);
        }
        XElement vertexElement = new XElement(StringResolver.Resolve(539530332));
        dataElement.Add(vertexElement);
        // Reserving may switch to a new stream, so streamIndex must come from this call and be
        // used for both the reference and the writes.
        int streamIndex = streams.ReserveBytes(chunk.Points.Count * 12, StreamKind.Default);
        WriteStreamReference(vertexElement, streams, chunk.Points.Count, "XYZ", streamIndex);
        foreach (XYZ point in chunk.Points)
        {
            streams.GetStream2(streamIndex).Writer.Write((float)point.Y);
            streams.GetStream2(streamIndex).Writer.Write((float)point.Z);
            streams.GetStream2(streamIndex).Writer.Write((float)point.X);
        }
        return true;
    }

    /// <summary>
    /// Writes one sv element for a batch: a material description when the appearance is set, then
    /// sdata holding vertex and triangle references into the binary streams, plus per-triangle keys
    /// when KeyProvider is set.
    /// </summary>
    private bool WriteBatch(MeshBatch batch, XElement root, StreamSet streams)
    {
        XElement shapeElement = new XElement("sv");
        root.Add(shapeElement);
        shapeElement.SetAttributeValue("sname", batch.BatchName);

        if (batch.Appearance != Appearance.Unset)
        {
            XElement materialsElement = new XElement(StringResolver.Resolve(539530596));
            shapeElement.Add(materialsElement);
            string materialName = batch.MaterialName ?? batch.Appearance.ToString();
            materialsElement.SetAttributeValue("sname", materialName);
            XElement materialElement = new XElement("material");
            materialsElement.Add(materialElement);
            int shininess = batch.Shininess;
            int smoothness = batch.Smoothness;
            // The defaults are 80 and 30 percent of 255 (204 and 76.5 truncated). They are kept
            // only if the arithmetic below throws; otherwise a red of 200 gives 160 for duoacolor
            // and 60 for duocolor.
            int duoar = 204;
            int duoag = 204;
            int duoab = 204;
            string error = null;
            try
            {
                duoar = batch.Appearance.Red * 8 / 10;
                duoag = batch.Appearance.Green * 8 / 10;
                duoab = batch.Appearance.Blue * 8 / 10;
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }

            int diksar = 76;
            int diksag = 76;
            int diksab = 76;
            try
            {
                diksar = batch.Appearance.Red * 3 / 10;
                diksag = batch.Appearance.Green * 3 / 10;
                diksab = batch.Appearance.Blue * 3 / 10;
            }
            catch (Exception ex2)
            {
                error = ex2.Message;
            }
            if (error != null)
            {
                // The warning line is appended once per material name; the name is recorded
                // whether or not it was new.
                if (!GetWarnedMaterials().Contains(materialName))
                {
                    SetWarnings(GetWarnings() + string.Format("Exception while trying to apply color properties to R3D material {0}: {1}\r\n", materialName, error));
                }
                GetWarnedMaterials().Add(materialName);
            }
            materialElement.SetAttributeValue("duocolor", diksar.ToString() + "," + diksag.ToString() + "," + diksab.ToString());
            materialElement.SetAttributeValue("duoacolor", duoar.ToString() + "," + duoag.ToString() + "," + duoab.ToString());
            materialElement.SetAttributeValue("specularcolor", shininess.ToString() + "," + shininess.ToString() + "," + shininess.ToString());
            materialElement.SetAttributeValue("specularlevel", smoothness);
            // Transparency is scaled by 0.01 and formatted with the invariant format, so 50
            // becomes "0.5"; hastexture is "True" whenever transparency is positive.
            materialElement.SetAttributeValue("transpar", (batch.Appearance.Transparency * 0.01f).ToString(InvariantFormat));
            materialElement.SetAttributeValue("hastexture", (batch.Appearance.Transparency > 0).ToString());
        }
        XElement dataElement = new XElement("sdata");
        // Only batches built from the curved face kinds carry this attribute.
        if (batch.DoubleSided)
        {
            dataElement.SetAttributeValue("materialsource", "link_material");
        }
        shapeElement.Add(dataElement);
        XElement vertexElement = new XElement(StringResolver.Resolve(539530332));
        dataElement.Add(vertexElement);
        int streamIndex = streams.ReserveBytes(batch.Vertices.Count * 12, StreamKind.Default);
        // The reference records the stream position before the vertices are written, so it points
        // at their first byte.
        WriteStreamReference(vertexElement, streams, batch.Vertices.Count, "XYZ", streamIndex);

        // Vertices are written as floats in (Y, Z, X) order. With invertZ the middle component,
        // Revit Z, is negated and each triangle's second and third index are swapped, keeping
        // faces oriented after the mirror; for example (4,7,9) becomes (4,9,7). The swap changes
        // batch.TriangleIndices in place.
        if (!invertZ)
        {
            foreach (XYZ vertex in batch.Vertices)
            {
                streams.GetStream2(streamIndex).Writer.Write((float)vertex.Y);
                streams.GetStream2(streamIndex).Writer.Write((float)vertex.Z);
                streams.GetStream2(streamIndex).Writer.Write((float)vertex.X);
            }
        }
        else
        {
            foreach (XYZ vertex in batch.Vertices)
            {
                streams.GetStream2(streamIndex).Writer.Write((float)vertex.Y);
                streams.GetStream2(streamIndex).Writer.Write(-(float)vertex.Z);
                streams.GetStream2(streamIndex).Writer.Write((float)vertex.X);
            }
            for (int i = 0; i < batch.TriangleIndices.Count - 2; i += 3)
            {
                int second = batch.TriangleIndices[i + 1];
                int third = batch.TriangleIndices[i + 2];
                batch.TriangleIndices[i + 2] = second;
                batch.TriangleIndices[i + 1] = third;
            }
        }
        XElement trianglesElement = new XElement("tris");
        dataElement.Add(trianglesElement);
        // 16-bit indices are used only when there are fewer than 32,768 vertices, so every index
        // fits a signed short.
        WriteIndices(trianglesElement, streams, batch.Vertices.Count < 32768, batch.TriangleIndices, false, false);
        if (KeyProvider != null)
        {
            XElement objectIdsElement = new XElement("objids");
            dataElement.Add(objectIdsElement);
            // The && stops before Enumerable.Max when FaceIds is empty, since Max throws on an
            // empty sequence; keys are written as shorts only when all are below 32,768.
            WriteIndices(objectIdsElement, streams, CollectionHelpers.HasItems<int>(batch.FaceIds) && Enumerable.Max(batch.FaceIds) < 32768, batch.FaceIds, false, false);
        }
        return true;
    }

    /// <summary>
    /// Sets "ids" to the current position for stream 0 or to "index-position" otherwise, so stream
    /// 2 at byte 1024 gives "2-1024", plus the item count and representation. Once a memory stream
    /// is past 700,000,000 bytes, its capacity is grown ahead of time to 110 percent of its length
    /// plus 12 bytes per item, capped at 2,147,483,591 and never reduced.
    /// </summary>
    private static void WriteStreamReference(XElement element, StreamSet streams, int count, string representation, int streamIndex)
    {
        long position = streams.GetStream2(streamIndex).GetPosition();

        if (position > 700000000L && streams.GetStream2(streamIndex).Writer.BaseStream is MemoryStream)
        {
            MemoryStream memoryStream = streams.GetStream2(streamIndex).Writer.BaseStream as MemoryStream;

            if (memoryStream.Length + 12 * count > memoryStream.Capacity)
            {
                int capacity = Math.Max(memoryStream.Capacity, (int)Math.Min(2147483591L, (memoryStream.Length + 12 * count) * 11L / 10L));
                memoryStream.Capacity = capacity;
            }
        }
        if (streamIndex > 0)
        {
            element.SetAttributeValue("ids", streamIndex.ToString() + "-" + position.ToString());
        }
        else
        {
            element.SetAttributeValue("ids", position.ToString());
        }
        element.SetAttributeValue("count", count.ToString());
        element.SetAttributeValue("rep", representation);
    }

    /// <summary>
    /// Writes values to a Short or Int stream and references them from element. The representation
    /// is "4b", then "+" for unsigned or "-" for signed, then "+" for 16-bit or "-" for 32-bit; for
    /// example signed shorts give "4b-+". With skipFourth, every value at position 3 modulo 4 is
    /// dropped, so 8 values write 6.
    /// </summary>
    private static void WriteIndices(XElement element, StreamSet streams, bool isShort, List<int> values, bool skipFourth, bool unsigned)
    {
        int count = values.Count;
        if (skipFourth)
        {
            count = values.Count / 4 * 3;
        }
        string representation = "4b" + (unsigned ? "+" : "-") + (isShort ? "+" : "-");
        int byteCount = isShort ? (count * 2) : (count * 4);
        int streamIndex = streams.ReserveBytes(byteCount, isShort ? StreamKind.Short : StreamKind.Int);
        WriteStreamReference(element, streams, count, representation, streamIndex);
        for (int i = 0; i < values.Count; i++)
        {
            if (!skipFourth || (i & 3) != 3)
            {
                if (unsigned)
                {
                    if (isShort)
                    {
                        streams.GetStream2(streamIndex).Writer.Write((ushort)values[i]);
                    }
                    else
                    {
                        streams.GetStream2(streamIndex).Writer.Write((uint)values[i]);
                    }
                }
                else if (isShort)
                {
                    streams.GetStream2(streamIndex).Writer.Write((short)values[i]);
                }
                else
                {
                    streams.GetStream2(streamIndex).Writer.Write(values[i]);
                }
            }
        }
    }

    /// <summary>
    /// Appends one stringTable element per stream, with ids such as ".0003" matching the part name
    /// binarygeometry.0003. For Short, ShortQuad and Int streams the buffer is rewritten in place
    /// as differences between consecutive values, walking backward so each subtraction uses the
    /// unchanged predecessor: 5,7,7,10 becomes 5,2,0,3.
    /// </summary>
    private static void WriteStringTables(XElement root, StreamSet streams)
    {
        for (int i = 0; i < streams.Streams.Count; i++)
        {
            XElement tableElement = new XElement("stringTable");
            tableElement.SetAttributeValue("ids", "." + i.ToString("0000"));
            streams.GetStream2(i).Writer.Flush();
            if (streams.GetStream2(i).Kind == StreamKind.Short || streams.GetStream2(i).Kind == StreamKind.ShortQuad)
            {
                // The count comes from the stream length rather than from the array view, because
                // the view's array is the underlying byte buffer.
                int count = streams.GetStream2(i).GetLength2() / 2;
                BufferView view = new BufferView();
                view.Bytes = ((MemoryStream)streams.GetStream2(i).Writer.BaseStream).GetBuffer();
                short[] values = view.Shorts;
                // A ShortQuad stream is split into four planes before delta encoding: for count 8,
                // a0 b0 c0 d0 a1 b1 c1 d1 becomes a0 a1 b0 b1 c0 c1 d0 d1.
                if (streams.GetStream2(i).Kind == StreamKind.ShortQuad)
                {
                    tableElement.SetAttributeValue("rep", StringResolver.Resolve(539584584));
                    short[] copy = new short[count];
                    Buffer.BlockCopy(values, 0, copy, 0, count * 2);
                    for (int j = 0; j < count; j += 4)
                    {
                        values[j / 4] = copy[j];
                        values[j / 4 + count / 4] = copy[j + 1];
                        values[j / 4 + count / 4 * 2] = copy[j + 2];
                        values[j / 4 + count / 4 * 3] = copy[j + 3];
                    }
                }
                tableElement.SetAttributeValue("rep", StringResolver.Resolve(539584584));
                for (int k = count - 1; k > 0; k--)
                {
                    values[k] -= values[k - 1];
                }
            }
            else if (streams.GetStream2(i).Kind == StreamKind.Int)
            {
                int count = streams.GetStream2(i).GetLength2() / 4;
                BufferView view = new BufferView();
                view.Bytes = ((MemoryStream)streams.GetStream2(i).Writer.BaseStream).GetBuffer();
                int[] values = view.Ints;
                tableElement.SetAttributeValue("rep", StringResolver.Resolve(539584584));
                for (int l = count - 1; l > 0; l--)
                {
                    values[l] -= values[l - 1];
                }
            }
            root.Add(tableElement);
        }
    }

    /// <summary>
    /// Flushes every writer so buffered bytes reach the memory streams, then maps each ChunkStream
    /// to its MemoryStream in list order, so array index j matches stream index j used in the XML
    /// references.
    /// </summary>
    private static void SavePackage(StreamSet streams, MemoryStream xmlStream, string filePath)
    {
        foreach (ChunkStream stream in streams.Streams)
        {
            stream.Writer.Flush();
        }
        Func<ChunkStream, MemoryStream> selector = DelegateCache.StreamSelector;
        if (selector == null)
        {
            selector = new Func<ChunkStream, MemoryStream>(DelegateCache.Instance.SelectStream);
            DelegateCache.StreamSelector = selector;
        }
        SavePackage(streams.Streams.Select(selector).ToArray(), xmlStream, filePath);
    }

    /// <summary>
    /// Save the R3D into a compressed ZIP file
    /// </summary>
    private static void SavePackage(MemoryStream[] binaryStreams, MemoryStream xmlStream, string filePath)
    {
        // The XML stream was just written and sits at its end, so it is rewound before copying.
        xmlStream.Seek(0L, SeekOrigin.Begin);
        try
        {
            // FileMode.Create replaces any existing file; every part is stored with normal
            // compression, the XML as "/xmlgeometry.r4d" and each binary stream as
            // "/binarygeometry." plus its four-digit index.
            using (Package package = Package.Open(filePath, FileMode.Create))
            {
                PackagePart xmlPart = package.CreatePart(new Uri("/xmlgeometry.r4d", UriKind.Relative), "text/xml", CompressionOption.Normal);
                Stream destination = (xmlPart != null) ? xmlPart.GetStream() : null;
                StreamCopier.CopyStream(xmlStream, destination);
                for (int j = 0; j < binaryStreams.Length; j++)
                {
                    binaryStreams[j].Seek(0L, SeekOrigin.Begin);
                    PackagePart binaryPart = package.CreatePart(new Uri("/binarygeometry." + j.ToString("0000"), UriKind.Relative), "application/octet-stream", CompressionOption.Normal);
                    StreamCopier.CopyStream(binaryStreams[j], binaryPart?.GetStream());
                }
            }
        }
        catch (Exception ex)
        {
            // A packaging failure is logged together with every stream size and rethrown.
            StreamPackageException packageException = new StreamPackageException(binaryStreams, xmlStream, "Exception while encoding R3D to file \"" + filePath + "\"", ex);
            FileLogger.Error(string.Format("{0}", packageException), packageException);
            throw packageException;
        }
    }

    /// <summary>
    /// Captures the length of each binary stream and of the XML stream when constructed, so the
    /// sizes can be logged after the failure. The three constructors differ only in message and
    /// inner exception and in which cached selector they use; each selector returns the stream's
    /// Length.
    /// </summary>
    public sealed class StreamPackageException : Exception
    {
        private readonly long[] streamSizes;
        private readonly long xmlSize;

        public StreamPackageException(MemoryStream[] binaryStreams, MemoryStream xmlStream)
        {
            Func<MemoryStream, long> selector = SizeSelectors.StreamLengthSelector;
            if (selector == null)
            {
                selector = new Func<MemoryStream, long>(SizeSelectors.Instance.MeasureLength);
                SizeSelectors.StreamLengthSelector = selector;
            }
            streamSizes = binaryStreams.Select(selector).ToArray();
            xmlSize = xmlStream.Length;
        }

        public StreamPackageException(MemoryStream[] binaryStreams, MemoryStream xmlStream, string message) : base(message)
        {
            Func<MemoryStream, long> selector = SizeSelectors.BufferLengthSelector;
            if (selector == null)
            {
                selector = new Func<MemoryStream, long>(SizeSelectors.Instance.MeasureStreamLength);
                SizeSelectors.BufferLengthSelector = selector;
            }
            streamSizes = binaryStreams.Select(selector).ToArray();
            xmlSize = xmlStream.Length;
        }

        public StreamPackageException(MemoryStream[] binaryStreams, MemoryStream xmlStream, string message, Exception innerException) : base(message, innerException)
        {
            Func<MemoryStream, long> selector = SizeSelectors.DataLengthSelector;
            if (selector == null)
            {
                selector = new Func<MemoryStream, long>(SizeSelectors.Instance.MeasureBufferLength);
                SizeSelectors.DataLengthSelector = selector;
            }
            streamSizes = binaryStreams.Select(selector).ToArray();
            xmlSize = xmlStream.Length;
        }

        /// <summary>
        /// Example output: "Sizes: [120; 4096], 2048 | " followed by the base exception text, where
        /// 2048 is the XML length.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Sizes: [{0}], {1} | {2}", string.Join<long>("; ", streamSizes), xmlSize, base.ToString());
        }

        /// <summary>
        /// Holds lazily created delegates shared by every StreamPackageException in the process;
        /// each of the three methods returns the stream's Length.
        /// </summary>
        [Serializable]
        internal sealed class SizeSelectors
        {
            public static Func<MemoryStream, long> StreamLengthSelector;
            public static Func<MemoryStream, long> BufferLengthSelector;
            public static Func<MemoryStream, long> DataLengthSelector;
            public static readonly SizeSelectors Instance = new SizeSelectors();

            internal long MeasureLength(MemoryStream stream)
            {
                return stream.Length;
            }

            internal long MeasureStreamLength(MemoryStream stream)
            {
                return stream.Length;
            }

            internal long MeasureBufferLength(MemoryStream stream)
            {
                return stream.Length;
            }
        }
    }

    /// <summary>
    /// Process-wide cache of delegates built once from the singleton instance. SelectStream casts
    /// each writer's base stream to MemoryStream, which holds because every ChunkStream in a
    /// StreamSet is created over a MemoryStream; SelectSystemType and IsValidSystemType cast an
    /// element to MEPSystemType and test the result for null.
    /// </summary>
    [Serializable]
    private sealed class DelegateCache
    {
        public static readonly DelegateCache Instance = new DelegateCache();
        public static Func<Element, MEPSystemType> SystemTypeSelector;
        public static Func<MEPSystemType, bool> SystemTypeFilter;
        public static Func<Appearance, int> ColorKeySelector;
        public static Func<ChunkStream, MemoryStream> StreamSelector;

        internal MEPSystemType SelectSystemType(Element element)
        {
            return element as MEPSystemType;
        }

        internal bool IsValidSystemType(MEPSystemType systemType)
        {
            return systemType != null;
        }

        internal MemoryStream SelectStream(ChunkStream stream)
        {
            return (MemoryStream)stream.Writer.BaseStream;
        }
    }

    /// <summary>
    /// A group of triangles sharing appearance, shininess, smoothness and the DoubleSided flag.
    /// Vertices grow during collection and are replaced by the welded list; TriangleIndices holds
    /// three entries per triangle; FaceIds holds one key per triangle, and only when KeyProvider is
    /// set.
    /// </summary>
    private sealed class MeshBatch
    {
        public string MaterialName;
        public int Shininess;
        public int Smoothness;
        public Appearance Appearance;
        public bool DoubleSided;
        public string BatchName = string.Empty;
        public List<XYZ> Vertices = new List<XYZ>();
        public List<int> TriangleIndices = new List<int>();
        public List<int> FaceIds = new List<int>();
    }

    /// <summary>
    /// Hashes by XOR of the three component hashes and compares with IsAlmostEqualTo. XOR ignores
    /// component order, so (1,2,3) and (3,2,1) share a hash.
    /// </summary>
    public sealed class XyzComparer : EqualityComparer<XYZ>
    {
        public override int GetHashCode(XYZ point)
        {
            double value = point.X;
            int hash = value.GetHashCode();
            value = point.Y;
            hash ^= value.GetHashCode();
            value = point.Z;
            return hash ^ value.GetHashCode();
        }

        public override bool Equals(XYZ first, XYZ second)
        {
            return first.IsAlmostEqualTo(second);
        }
    }

    /// <summary>
    /// Binds one element to the shared OffsetContext; GetElementKey asks the exporter's KeyProvider
    /// for that element's category key and is called only when KeyProvider is non-null.
    /// </summary>
    private sealed class ElementContext
    {
        public Element Element;
        public OffsetContext Exporter;

        internal int GetElementKey()
        {
            return Exporter.Owner.KeyProvider.GetCategoryKey(Element, true);
        }
    }

    /// <summary>
    /// An IExportContext that collects tessellated polymeshes into its own batches. Start must run
    /// first, since it pushes the identity transform that every later Peek relies on. Instance and
    /// link nodes push the current transform multiplied by the node's transform and pop it at their
    /// end; element ids are stacked the same way. OnMaterial records the material id, and
    /// OnPolymesh switches batch only when that id changes.
    /// </summary>
    private sealed class GeometryExportContext : IExportContext
    {
        private MeshBatch currentBatch;
        private ElementId currentMaterialId;
        private Document document;
        private long currentMaterialKey;
        public List<MeshBatch> Batches = new List<MeshBatch>();
        private Stack<ElementId> elementStack = new Stack<ElementId>();
        private Stack<Transform> transformStack = new Stack<Transform>();

        public GeometryExportContext(Document document)
        {
            this.document = document;
        }

        private ElementId GetCurrentElementId()
        {
            if (elementStack.Count <= 0)
            {
                return ElementId.InvalidElementId;
            }
            return elementStack.Peek();
        }

        /// <summary>
        /// Add all triangles of the tessellated polymesh
        /// to the mesh data structure used for R3D export
        /// </summary>
        public void OnPolymesh(PolymeshTopology polymesh)
        {
            // The batch is looked up again only when the recorded material id differs from the one
            // of the current batch; a null batch falls back to the one for no material.
            if (currentMaterialKey != ElementIdExtensions.ToLong(currentMaterialId))
            {
                Material material = (Material)document.GetElement(currentMaterialId);
                currentBatch = GetBatch(Batches, material, null, false);
                currentMaterialKey = ElementIdExtensions.ToLong(currentMaterialId);
            }
            if (currentBatch == null)
            {
                currentBatch = GetBatch(Batches, null, null, false);
            }
            // Facet indices are local to the polymesh, so they are offset by the vertex count
            // taken before its points are appended.
            int vertexOffset = currentBatch.Vertices.Count;
            Transform transform = transformStack.Peek();
            for (int i = 0; i < polymesh.NumberOfPoints; i++)
            {
                XYZ point = transform.OfPoint(polymesh.GetPoint(i));
                currentBatch.Vertices.Add(GeometryConversion.ConvertFeetToMetres(point));
            }
            for (int j = 0; j < polymesh.NumberOfFacets; j++)
            {
                PolymeshFacet facet = polymesh.GetFacet(j);
                currentBatch.TriangleIndices.Add(facet.V1 + vertexOffset);
                currentBatch.TriangleIndices.Add(facet.V2 + vertexOffset);
                currentBatch.TriangleIndices.Add(facet.V3 + vertexOffset);
                // Each facet is keyed by the innermost open element, or by InvalidElementId
                // outside any element.
                currentBatch.FaceIds.Add((int)ElementIdExtensions.ToLong(GetCurrentElementId()));
            }
        }

        public void OnMaterial(MaterialNode node)
        {
            currentMaterialId = node.MaterialId;
        }

        public bool Start()
        {
            transformStack.Clear();
            transformStack.Push(Transform.Identity);
            elementStack.Clear();
            return true;
        }

        public void Finish()
        {
        }

        public bool IsCanceled()
        {
            // Always false, so the export runs to completion.
            return false;
        }

        public void OnRPC(RPCNode node)
        {
        }

        public RenderNodeAction OnViewBegin(ViewNode node)
        {
            node.LevelOfDetail = 2;
            return RenderNodeAction.Proceed;
        }

        public void OnViewEnd(ElementId elementId)
        {
        }

        public RenderNodeAction OnElementBegin(ElementId elementId)
        {
            elementStack.Push(elementId);
            return RenderNodeAction.Proceed;
        }

        public void OnElementEnd(ElementId elementId)
        {
            elementStack.Pop();
        }

        public RenderNodeAction OnFaceBegin(FaceNode node)
        {
            return RenderNodeAction.Proceed;
        }

        public void OnFaceEnd(FaceNode node)
        {
        }

        public RenderNodeAction OnInstanceBegin(InstanceNode node)
        {
            transformStack.Push(transformStack.Peek().Multiply(node.GetTransform()));
            return RenderNodeAction.Proceed;
        }

        public void OnInstanceEnd(InstanceNode node)
        {
            transformStack.Pop();
        }

        public RenderNodeAction OnLinkBegin(LinkNode node)
        {
            transformStack.Push(transformStack.Peek().Multiply(node.GetTransform()));
            return RenderNodeAction.Proceed;
        }

        public void OnLinkEnd(LinkNode node)
        {
            transformStack.Pop();
        }

        public void OnLight(LightNode node)
        {
        }
    }

    /// <summary>
    /// A binary writer plus the kind of data it holds; positions and lengths are returned as int.
    /// </summary>
    public sealed class ChunkStream
    {
        public BinaryWriter Writer;
        public StreamKind Kind;

        public int GetPosition()
        {
            return (int)Writer.BaseStream.Position;
        }

        public int GetLength2()
        {
            return (int)Writer.BaseStream.Length;
        }

        /// <summary>
        /// BinaryWriter.Close also closes its base stream, so a closed ChunkStream can no longer be
        /// read or packaged.
        /// </summary>
        public void CloseStream()
        {
            Writer.Close();
            Writer.Dispose();
        }
    }

    /// <summary>
    /// Owns the binary streams of one export. With split true it creates a Short, an Int and a
    /// ShortQuad stream; with false a single stream. Dispose closes every stream and empties the
    /// list.
    /// </summary>
    [DefaultMember("Item")]
    public sealed class StreamSet : IDisposable
    {
        public List<ChunkStream> Streams = new List<ChunkStream>();

        public StreamSet(bool split)
        {
            if (split)
            {
                ChunkStream shortStream = new ChunkStream();
                shortStream.Kind = StreamKind.Short;
                shortStream.Writer = new BinaryWriter(new MemoryStream());
                Streams.Add(shortStream);
                ChunkStream intStream = new ChunkStream();
                intStream.Kind = StreamKind.Int;
                intStream.Writer = new BinaryWriter(new MemoryStream());
                Streams.Add(intStream);
                ChunkStream quadStream = new ChunkStream();
                quadStream.Kind = StreamKind.ShortQuad;
                quadStream.Writer = new BinaryWriter(new MemoryStream());
                Streams.Add(quadStream);
                return;
            }
            ChunkStream stream = new ChunkStream();
            stream.Writer = new BinaryWriter(new MemoryStream());
            Streams.Add(stream);
        }

        public ChunkStream GetStream2(int index)
        {
            return Streams[index];
        }

        public void Dispose()
        {
            foreach (ChunkStream stream in Streams)
            {
                stream.CloseStream();
            }
            Streams.Clear();
        }

        /// <summary>
        /// Returns the last stream of the requested kind, else the last Default stream, else the
        /// last stream. Searching from the end prefers an overflow stream added by ReserveBytes
        /// over its full predecessor of the same kind.
        /// </summary>
        public int FindStreamIndex(StreamKind kind)
        {
            for (int i = Streams.Count - 1; i >= 0; i--)
            {
                if (Streams[i].Kind == kind)
                {
                    return i;
                }
            }
            for (int i = Streams.Count - 1; i >= 0; i--)
            {
                if (Streams[i].Kind == StreamKind.Default)
                {
                    return i;
                }
            }
            return Streams.Count - 1;
        }

        /// <summary>
        /// Chooses a stream for byteCount bytes without writing them; callers write right
        /// afterwards. When the chosen stream's length plus byteCount would exceed 700,000,000, a
        /// new stream of the same kind is appended and its index returned. Example: a stream at
        /// 699,999,000 bytes asked for 12,000 more yields a new stream.
        /// </summary>
        public int ReserveBytes(int byteCount, StreamKind kind)
        {
            int index = FindStreamIndex(kind);
            if (Streams[index].GetLength2() + byteCount > 700000000)
            {
                ChunkStream stream = new ChunkStream();
                stream.Writer = new BinaryWriter(new MemoryStream());
                stream.Kind = Streams[index].Kind;
                Streams.Add(stream);
                return Streams.Count - 1;
            }
            return index;
        }
    }

    /// <summary>
    /// A set of points with colours: Appearances and AppearanceIndices are written by WriteChunk as
    /// colour and key tables, Points as float triples.
    /// </summary>
    private sealed class GeometryChunk
    {
        public string ChunkName = string.Empty;
        public List<Appearance> Appearances = new List<Appearance>();
        public List<int> AppearanceIndices = new List<int>();
        public List<XYZ> Points = new List<XYZ>();
    }

    /// <summary>
    /// Colour channels plus transparency as ints; Unset uses -1 in all four to mean no colour.
    /// ToString gives two or more hex digits per field, so (255,128,0,50) gives "FF800032".
    /// </summary>
    public struct Appearance
    {
        public int Red;
        public int Green;
        public int Blue;
        public int Transparency;

        public Appearance(int red, int green, int blue, int transparency)
        {
            Red = red;
            Green = green;
            Blue = blue;
            Transparency = transparency;
        }

        public static readonly Appearance Unset = new Appearance(-1, -1, -1, -1);

        public static bool operator ==(Appearance first, Appearance second)
        {
            return first.Red == second.Red && first.Green == second.Green && first.Blue == second.Blue && first.Transparency == second.Transparency;
        }

        public static bool operator !=(Appearance first, Appearance second)
        {
            return first.Red != second.Red || first.Green != second.Green || first.Blue != second.Blue || first.Transparency != second.Transparency;
        }

        public override string ToString()
        {
            return string.Format("{0,2:X2}{1,2:X2}{2,2:X2}{3,2:X2}", new object[]
            {
                Red,
                Green,
                Blue,
                Transparency
            });
        }
    }

    /// <summary>
    /// Gives ElementContext access to the exporter and holds the offset that CollectGeometry adds
    /// to every vertex after collection; ApplyOffset performs the same addition for a single point.
    /// </summary>
    private sealed class OffsetContext
    {
        public SceneExporter Owner;
        public XYZ Offset;
        public Func<XYZ, XYZ> OffsetSelector;

        internal XYZ ApplyOffset(XYZ point)
        {
            return point + Offset;
        }
    }

    /// <summary>
    /// All three fields share offset 0, so one byte array from MemoryStream.GetBuffer can be read
    /// and changed as shorts or ints without copying; callers take element counts from the stream
    /// length.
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

    /// <summary>
    /// Integer grid coordinates used as HashSet keys by AddSnappedPoints; struct equality compares
    /// all three fields.
    /// </summary>
    private struct ScaledPointKey
    {
        public int Y;
        public int Z;
        public int X;
    }
}
