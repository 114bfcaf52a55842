/*
 * Turns the elements of a Revit document into a packaged model: an XML description plus binary
 * vertex and index buffers, all written into one package file. ExportScene drives the run.
 * CreateXMLDocument walks the elements, picks a material for each one, and collects triangles into
 * MeshGroup batches keyed by render colour, through AddElementWithGeometry,
 * AddSolidsAsBuildingElements and AddMeshes. Each batch is then welded and written by
 * AddElementFromKnownData into ChunkSet buffers, with the XML recording where its data starts.
 * FinalizeBufferStorage adds the buffer list and delta-encodes typed buffers, and SaveToKmz writes
 * the XML and every buffer as package parts, while warnings about bad material colours stay on the
 * instance between these steps.
 */
using System;
using System.Collections.Generic;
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

using Calbedex.Plugins.Revit;

public sealed partial class RevitGeometryExporter {
    // Use invariantculture decimal representation, so it doesn't change to commas for decimal points
    public static readonly System.Globalization.NumberFormatInfo InvariantFormat = System.Globalization.CultureInfo.InvariantCulture.NumberFormat;
    /// <summary>
    /// Localized labels of two built-in parameters, used as keys into an element's ParametersMap.
    /// The system type one yields an element id whose type name selects a material. The system name
    /// one yields the text compared against connector system names.
    /// </summary>
    private readonly string paramSystemType = LabelUtils.GetLabelFor((BuiltInParameter)(-1140334));
    private readonly string paramSystemName = LabelUtils.GetLabelFor((BuiltInParameter)(-1140324));
    /// <summary>
    /// Set on each export; when true, vertices are written with Z negated and the winding of each
    /// triangle is reversed.
    /// </summary>
    private bool memoryStreams = false;
    /// <summary>
    /// View whose category visibility IsHiddenGeometry also checks; null means only UI visibility
    /// decides.
    /// </summary>
    private Autodesk.Revit.DB.View viewFilter = null;
    /// <summary>
    /// When non-null, one value from its category flags is recorded per emitted triangle, and a
    /// bindices block is written next to the triangle indices.
    /// </summary>
    public ElementFilter2 IdMapper;
    /// <summary>
    /// Receives each solid that produced triangles and is told to clear the element's entry for
    /// meshes and other geometry; may be null.
    /// </summary>
    public GeometryKeyBuilder Progress;
    /// <summary>
    /// Accumulated warning text with one line per material name whose colour failed; reset to null
    /// at the start of each export.
    /// </summary>
    private string invalidPipeSystemTypes = null;
    /// <summary>
    /// Material names already warned about, so each name appears in the warning text at most once
    /// per export.
    /// </summary>
    private HashSet<string> invalidPipeSystemTypeNames = null;

    #region VERTEX OPTIMIZATION
    /// <summary>
    /// Appends points to outVertices with the axes reordered to (Y, Z, X). With a factor of zero,
    /// every point is copied as is. Otherwise each coordinate is scaled by the factor and truncated
    /// to an int, and a point is appended only if its quantized triple is not yet in
    /// uniqueVerticesForStorage; the appended point is rebuilt from the rounded values. The caller
    /// shares that set across all batches, so a point repeated in a later batch is dropped too.
    /// </summary>
    private void ExtractVerticesFromGeometry(List<XYZ> csVertices, List<XYZ> outVertices, float optimizeShortCoordinates, HashSet<QuantizedPoint> uniqueVerticesForStorage)
    {
        if(optimizeShortCoordinates == 0)
        {
            foreach(XYZ v in csVertices)
            {
                outVertices.Add(new XYZ(v.Y, v.Z, v.X));
            }
        }
        else
        {
            foreach(XYZ p in csVertices)
            {
                // Truncation goes toward zero: with factor 100, Y = 1.237 gives 123 and is stored
                // back as 1.23, and Y = -1.237 gives -123.
                QuantizedPoint i_p = new QuantizedPoint
                {
                    QuantizedX = (int)(p.Y * optimizeShortCoordinates),
                    QuantizedY = (int)(p.Z * optimizeShortCoordinates),
                    QuantizedZ = (int)(p.X * optimizeShortCoordinates)
                };
                if(!uniqueVerticesForStorage.Contains(i_p))
                {
                    uniqueVerticesForStorage.Add(i_p);
                    outVertices.Add(new XYZ(i_p.QuantizedX / optimizeShortCoordinates, i_p.QuantizedY / optimizeShortCoordinates, i_p.QuantizedZ / optimizeShortCoordinates));
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// True for the curved face kinds. The result becomes the batch's IsDoubleSided flag, which
    /// keeps curved faces in their own batches and marks their geometry with
    /// correctTriangleDirection false.
    /// </summary>
    private bool HasNoMeshX(Face f)
    {
        if(f is CylindricalFace || f is ConicalFace || f is HermiteFace || f is RevolvedFace)
            return true;

        return false;
    }

    /// <summary>
    /// Turns an unset value into an empty string, so callers and the appending code can concatenate
    /// without a null check.
    /// </summary>
    public string GetWarningText()
    {
        if(invalidPipeSystemTypes == null)
            invalidPipeSystemTypes = String.Empty;
        return invalidPipeSystemTypes;
    }

    private void AddInvalidPipeSystemType(string err)
    {
        invalidPipeSystemTypes = err;
    }

    /// <summary>
    /// Creates the set lazily, so the export reset can simply store null.
    /// </summary>
    private HashSet<String> InvalidPipeSystemTypeNames()
    {
        if(invalidPipeSystemTypeNames == null)
            invalidPipeSystemTypeNames = new HashSet<string>();
        return invalidPipeSystemTypeNames;
    }

    private void AddInvalidPipeSystemTypeName(HashSet<string> csInvalidPipeSystemTypeNames)
    {
        invalidPipeSystemTypeNames = csInvalidPipeSystemTypeNames;
    }

    /// <summary>
    /// Exports the document to filePath and returns the total triangle count over all written
    /// batches, flipped two-sided copies included. The geometry options skip references and
    /// non-visible objects, and when a view is given they read geometry for that view. Two optional
    /// outputs: completeFaceArea is the area of transparent triangles, and csVertices, if non-null,
    /// receives the welded vertices, quantized when a factor is given.
    /// </summary>
    public int ExportScene(Document doc, string filePath, bool memoryStreams, bool regenerate,
                           Autodesk.Revit.DB.View csViewFilter, out double completeFaceArea, List<XYZ> csVertices, float optimizeShortCoordinates, XYZ boundingBoxCenterOffset, GeometryKeyBuilder csModelExportProgress)
    {
        // Clears warnings left by any earlier export on this instance before the new run appends
        // to them.
        AddInvalidPipeSystemType(null);
        AddInvalidPipeSystemTypeName(null);
        Progress = csModelExportProgress;

        viewFilter = csViewFilter;

        Logger.LogInfo("CreateXMLDocument", null);
        // Regeneration, when asked for, happens before any geometry is read.
        if(regenerate)
        {
            doc.Regenerate();
        }
        // Field copy, read later by AddElementFromKnownData to choose vertex orientation and
        // winding.
        this.memoryStreams = memoryStreams;

        Options options = doc.Application.Create.NewGeometryOptions();
        if(options != null)
        {
            options.ComputeReferences = false;
            options.IncludeNonVisibleObjects = false;
            if (csViewFilter != null)
                options.View = csViewFilter;
        }

        var xdoc = new System.Xml.Linq.XDocument(
                  new System.Xml.Linq.XDeclaration("1.0", "UTF-8", "yes"));
        // Add a root node.
        System.Xml.Linq.XElement WorkModelDefinition =
                 new System.Xml.Linq.XElement("WorkModelDefinition");
        xdoc.Add(WorkModelDefinition);
        int elementCount;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            // The buffer set starts with a single unspecified chunk; more chunks are added only
            // when one would pass 700,000,000 bytes.
            using (ChunkSet buildingPieceBufferStorage = new ChunkSet(false))
            {
                elementCount = CreateXMLDocument(doc, options, WorkModelDefinition, buildingPieceBufferStorage, csViewFilter, out completeFaceArea, csVertices, optimizeShortCoordinates, boundingBoxCenterOffset);
                // Must run after all geometry is written and before the XML is saved, because it
                // adds to the root the buffer entries that the saved XML has to contain.
                FinalizeBufferStorage(buildingPieceBufferStorage, WorkModelDefinition);
                // The XML is saved as UTF-8, so characters outside ASCII are kept.
                XmlTextWriter xtw = new XmlTextWriter(memoryStream, new UTF8Encoding(false));
                xdoc.Save(xtw);
                xtw.Flush();
                Logger.LogDebug(ResourceStringLoader.LookupString(1372464023), null);
                // Saving leaves the XML stream at its end; SaveToKmz rewinds it before copying.
                SaveToKmz(buildingPieceBufferStorage, memoryStream, filePath);
            }
        }
        return elementCount;
    }

    /// <summary>
    /// Works in two phases. First, every non-type element (limited to the view when one is given)
    /// is classified and its geometry is appended to shared MeshGroup batches. Then each non-empty
    /// batch is welded, offset, measured and written to the XML and the buffers. The return value
    /// is the sum of Triangles.Count / 3 over the written batches.
    /// </summary>
    private int CreateXMLDocument(Document doc, Options options, XElement WorkModelDefinition, ChunkSet buildingPieceBufferStorage, Autodesk.Revit.DB.View view, out double completeFaceArea, List<XYZ> csVertices, float optimizeShortCoordinates, XYZ boundingBoxCenterOffset)
    {
        FilteredElementCollector collector;
        if(view != null)
            collector = new FilteredElementCollector(doc, view.Id);
        else
            collector = new FilteredElementCollector(doc);
        List<MeshGroup> tmpBuildingPieces = new List<MeshGroup>();
        List<MeshBatch> buildingElements = new List<MeshBatch>();
        int counter = 0;
        // Elements of three built-in categories, given by number, are written as parameter-only
        // entries before any geometry.
        FilteredElementCollector beamSystems = new FilteredElementCollector(doc);
        foreach(Element e3 in beamSystems.OfCategory((BuiltInCategory)(-2001120)).UnionWith(new FilteredElementCollector(doc).OfCategory((BuiltInCategory)(-2008087)).UnionWith(new FilteredElementCollector(doc).OfCategory((BuiltInCategory)(-2000520)))))
        {
            AddElementWithParameters(WorkModelDefinition, e3);
        }
        // Forced collection between the parameter pass and the geometry pass; a second one runs
        // before welding.
        System.GC.Collect();
        Autodesk.Revit.DB.Transform globalTransform = Autodesk.Revit.DB.Transform.Identity;
        // In a family document, each reference plane whose looked-up integer parameter is nonzero
        // adds its origin, projected onto the axes of its normal. A plane at (2, 5, 0) with normal
        // (1, 0, 0) adds (2, 0, 0); a second plane at (3, 4, 1) with normal (0, 1, 0) makes the
        // offset (2, 4, 0). Negating the offset as the global origin moves that point to the model
        // origin.
        if(doc.IsFamilyDocument)
        {
            XYZ offset = new XYZ(0,0,0);
            FilteredElementCollector c = new FilteredElementCollector(doc);
            foreach (var item in c.OfClass(typeof(ReferencePlane)))
            {
                var rp = item as ReferencePlane;
                var param = rp.ParametersMap.Contains(ResourceStringLoader.LookupString(1372464001))
                    ? rp.ParametersMap[ResourceStringLoader.LookupString(1372464001)]
                    : null;
                if (param != null && param.AsInteger() != 0)
                {
                    var rpOrigin = rp.GetPlane().Origin;
                    XYZ normal = rp.GetPlane().Normal;
                    offset += new XYZ(rpOrigin.X * Math.Abs(normal.X), rpOrigin.Y * Math.Abs(normal.Y), rpOrigin.Z * Math.Abs(normal.Z));
                }
            }
            globalTransform.Origin = -offset;
        }
        var elementOverridesFilters = new List<ParameterFilterElement>();
        // With no view the call throws, the empty list is kept, and no filter overrides apply.
        try { elementOverridesFilters = GetFilters(view.GetOrderedFilters(), doc, false); } catch {}
        // Maps MEP system type names to their materials; consulted both for the element's system
        // type and for the systems on its connectors.
        var materialIndex = BuildMaterialMap(doc);

        // Iterate through each model element in the current document
        var wholeModelColl = collector.WhereElementIsNotElementType();
        int wholeCount = wholeModelColl.Count();
        int cnter = 0;
        foreach(Element e2 in wholeModelColl)
        {
            // On every 2000th element, for example the 2000th and the 4000th, a no-op is queued at
            // background priority on the current dispatcher so that pending UI messages can run.
            // This is skipped once the dispatcher is shutting down.
            if(++cnter % 2000 == 0)
            {
                if(!Dispatcher.CurrentDispatcher.HasShutdownStarted && !Dispatcher.CurrentDispatcher.HasShutdownFinished)
                {
                    Dispatcher.CurrentDispatcher.Invoke(
                        DispatcherPriority.Background,
                        new System.Action(() => { }));      // minimal no-op to pump any queued messages
                    Logger.LogTrace("CreateBuildingPieceCollection:collecting:" + cnter + "/" + wholeCount, null);
                }
            }
            if(e2 != null) {
                bool rhs = false;
                bool b = false;
                try {
                    // If reading the category name throws, the failure is wrapped with the element
                    // and category ids, and the export stops.
                    b = e2?.Category?.Name == "Cameras";
                }
                catch(Exception e4) {
                    throw new RevitViewExporter.ViewExportCommand.GraphicsLookupException(
                         "Error encountered while processing " + e2?.Id + ": " + e4.Message +
                             "Possible solution: Delete the connection from the plugin to your project on the 3D Upload's \"Project and cloud\" interface. " +
                            "Then restart your Revit, and add the Revit model on CALBEDEX Connect as a project on admin-portal.example on your browser. Then delete this model from that project. " +
                            "After these steps were completed, try to upload the model again. " +
                            "Unexpected failures may happen in Revit when the correct files are not used by the plugin. The error message is " +
                            "This Id string uniquely identify Revit categories worldwide. Id used: " + e2?.Category?.Id);
                }
                // Elements whose category is named Cameras contribute only their parameters, no
                // geometry.
                if(e2?.Category != null && b) {
                    AddElementWithParameters(WorkModelDefinition, e2);
                }
                else {
                    GeometryElement geometryElement = e2.get_Geometry(options);
                    if(geometryElement != null && geometryElement.Visibility == Visibility.Visible)
                    {
                        bool isFamilyDocument = doc.IsFamilyDocument;
                        // In a family document, host objects are left out; in a project they are
                        // exported like any other element.
                        if(!isFamilyDocument || !(e2 is HostObject)) // Skip host objects in the family editor
                        {
                            Autodesk.Revit.DB.Material m = null;
                            // Colour swatch from the view's filter overrides; it is passed down
                            // and takes part in choosing the batch colour.
                            ColorSwatch materialId = RevitGraphicsHelper.ResolveElementOverrides(doc, view, elementOverridesFilters, e2);
                            // Material resolution tries three sources in order: the system type's
                            // material by name, the materials of the systems on an MEP family
                            // instance's connectors, and the element's own material parameter. The
                            // first two set rhs, which later makes this material win over per-face
                            // materials.
                            try
                            {
                                var instanceMaterialId = e2.ParametersMap.Contains(paramSystemType)
                                    ? e2.ParametersMap[paramSystemType]?.AsElementId()
                                    : null;
                                if(instanceMaterialId != null)
                                {
                                    var p1Name = doc.GetElement(instanceMaterialId)?.Name;
                                    if(p1Name != null && materialIndex != null && materialIndex.ContainsKey(p1Name))
                                    {
                                        materialIndex.TryGetValue(p1Name, out Autodesk.Revit.DB.Material o);
                                        if(o != null)
                                        {
                                            m = o;
                                            rhs = true;
                                        }
                                    }
                                }
                                if(m == null)
                                {
                                    FamilyInstance fi = e2 as FamilyInstance;
                                    MEPModel mepModel = fi?.MEPModel;
                                    if(mepModel != null && materialIndex != null)
                                    {
                                        Autodesk.Revit.DB.ConnectorManager connectorManager = mepModel.ConnectorManager;
                                        if(connectorManager != null && connectorManager.Connectors.Size > 0)
                                        {
                                            ConnectorSetIterator ici = connectorManager.Connectors.ForwardIterator();
                                            // Takes the first token of the system name parameter,
                                            // splitting on commas and spaces, so "SW 2, HW" gives
                                            // "SW". Without that parameter the connector loop is
                                            // skipped.
                                            string s = e2.ParametersMap.Contains(paramSystemName)
                                                          ? e2.ParametersMap[paramSystemName]?.AsString()?.Split(new char[] { ',', ' ' })[0].Trim()
                                                          : null;
                                            // Every connector that has a system must have a system
                                            // name whose first word equals that token; one
                                            // mismatch clears the material and stops the loop.
                                            // When all match, the material of the last connector's
                                            // system type is kept, which can be null if that name
                                            // is not in the map.
                                            while (s != null && ici.MoveNext())
                                            {
                                                var o1 = ici.Current as Autodesk.Revit.DB.Connector;
                                                if(o1?.MEPSystem?.GetTypeId() != null)
                                                {
                                                    if(o1.MEPSystem.Name.Split(new char[] { ' ' })[0] != s)
                                                    {
                                                        m = null;
                                                        rhs = false;
                                                        break;
                                                    }
                                                    string p1Name = doc.GetElement(o1.MEPSystem.GetTypeId()).Name;
                                                    materialIndex.TryGetValue(p1Name, out Autodesk.Revit.DB.Material o);
                                                    m = o;
                                                    rhs = true;
                                                }
                                            }
                                        }
                                    }
                                }
                                if(m == null)   // nothing matched - fall back to whatever material an element may have itself
                                {
                                    Autodesk.Revit.DB.Parameter pElementMaterialId = e2.ParametersMap.Contains(ResourceStringLoader.LookupString(1372463844))
                                        ? e2.ParametersMap[ResourceStringLoader.LookupString(1372463844)]
                                        : null;
                                    if(pElementMaterialId != null)
                                        m = doc.GetElement(pElementMaterialId.AsElementId()) as Autodesk.Revit.DB.Material;
                                }
                            }
                            catch(Exception ex)
                            {
                                // A lookup failure is only traced; any material found before the
                                // failure is still used.
                                Logger.LogTrace("Couldn't read GetMasterSystemMaterialMapping(), exception caught:", ex);
                            }
                            // The category flag lambda is evaluated per triangle inside AddMeshes,
                            // and only when IdMapper is set.
                            AddElementWithGeometry(doc, geometryElement, ElementIdExtensions.ToLong(e2.Id), () => IdMapper.GetCategoryFlags(e2, true), tmpBuildingPieces, globalTransform, e2?.Category, m, rhs, materialId, buildingElements, 0);
                        }
                    }
                }
            }
        }

        int bufferSizeIndex = 0;
        completeFaceArea = 0;
        HashSet<QuantizedPoint> uniqueVerticesForStorage = new HashSet<QuantizedPoint>();
        // The offset is reordered to (Z, X, Y), so (1, 2, 3) becomes (3, 1, 2); it is then added
        // to every vertex of every batch.
        Autodesk.Revit.DB.XYZ csBoundingBoxCenterOffset = boundingBoxCenterOffset != null ? new XYZ(boundingBoxCenterOffset.Z, boundingBoxCenterOffset.X, boundingBoxCenterOffset.Y) : Autodesk.Revit.DB.XYZ.Zero;
        System.GC.Collect();
        foreach(MeshGroup be in tmpBuildingPieces)
        {
            if(be.Triangles.Any())
            {
                // Counts index triples, so a two-sided face counts twice.
                bufferSizeIndex += be.Triangles.Count / 3;
                // Welds vertices: each triangle corner is replaced by the index of the first
                // nearly equal vertex seen in this batch, and the batch's vertex list is rebuilt
                // from those first occurrences.
                Dictionary<Autodesk.Revit.DB.XYZ, int> uniqueVertices = new Dictionary<XYZ, int>(new XyzComparer());
                List<Autodesk.Revit.DB.XYZ> _newVertices = new List<Autodesk.Revit.DB.XYZ>();
                Autodesk.Revit.DB.XYZ v0 = Autodesk.Revit.DB.XYZ.Zero, v1= Autodesk.Revit.DB.XYZ.Zero;
                for (int i = 0; i < be.Triangles.Count; ++i)
                {
                    var v = be.Vertices[be.Triangles[i]] + csBoundingBoxCenterOffset;
                    // Only batches with a real colour key and nonzero transparency add to
                    // completeFaceArea. Corners are taken three at a time, and each triangle adds
                    // half the length of its cross product; corners (0,0,0), (1,0,0), (0,1,0) add
                    // 0.5.
                    if (be.Key != MaterialKey.NoMaterial && be.Key.Transparency > 0)
                    {
                        switch (i % 3)
                        {
                            case 0:
                                v0 = v;
                                break;
                            case 1:
                                v1 = v;
                                break;
                            case 2:
                                completeFaceArea += ((v1 - v0).CrossProduct(v - v0)).GetLength() * 0.5;
                                break;
                            default:
                                break;
                        }
                    }
                    int vIndex;
                    if (!uniqueVertices.TryGetValue(v, out vIndex))
                    {
                        vIndex = _newVertices.Count;
                        uniqueVertices.Add(v, vIndex);
                        _newVertices.Add(v);
                    }
                    be.Triangles[i] = vIndex;
                }
                be.Vertices = _newVertices;
                // Batches without an id are named Element0, Element1, and so on in the order
                // visited; counter advances only when a name is assigned.
                if(be.Id == String.Empty) {
                    be.Id = "Element" + counter++;
                }
                AddElementFromKnownData(be, WorkModelDefinition, buildingPieceBufferStorage);
                // Receives the welded, offset vertices of this batch; the quantization set is
                // shared by all batches in this export.
                if(csVertices != null)
                    ExtractVerticesFromGeometry(_newVertices, csVertices, optimizeShortCoordinates, uniqueVerticesForStorage);
            }
        }
        return bufferSizeIndex;
    }

    /// <summary>
    /// Maps each MEP system type name to the material its MaterialId resolves to. Types whose
    /// material is not a Material are skipped, the first type seen wins when two share a name, and
    /// any exception yields an empty map.
    /// </summary>
    private Dictionary<string, Autodesk.Revit.DB.Material> BuildMaterialMap(Autodesk.Revit.DB.Document doc)
    {
        try
        {
            Dictionary<string, Autodesk.Revit.DB.Material> index = new Dictionary<string, Autodesk.Revit.DB.Material>();

            FilteredElementCollector systemTypeCollector = new FilteredElementCollector(doc).OfClass(typeof(MEPSystemType)).WhereElementIsElementType();
            IEnumerable<MEPSystemType> systemTypeColl = systemTypeCollector.Select((Element e) => { return e as MEPSystemType; }).Where((MEPSystemType t) => { return t != null;  });
            foreach(MEPSystemType k in systemTypeColl)
            {
                if(doc.GetElement(k.MaterialId) is Autodesk.Revit.DB.Material m && !index.ContainsKey(k.Name))
                    index[k.Name] = m;
            }

            return index;
        }
        catch(System.Exception)
        {
            return new Dictionary<string, Autodesk.Revit.DB.Material>();
        }
    }

    /// <summary>
    /// Resolves filter ids to filter elements, dropping ids that are not parameter filters, and
    /// reverses the order when asked.
    /// </summary>
    private static List<ParameterFilterElement> GetFilters(ICollection<ElementId> filterIds, Document doc, bool reverse)
    {
        List<ParameterFilterElement> filters = filterIds.Select(doc.GetElement).OfType<ParameterFilterElement>().ToList();
        if(reverse) filters.Reverse();
        return filters;
    }

    /// <summary>
    /// Appends one Revit mesh to a batch's vertex and index lists and returns the number of
    /// triangles added. Each point passes through the global transform and is converted from feet
    /// to meters. Each triangle, and each flipped copy, adds one secondary index when IdMapper is
    /// set.
    /// </summary>
    private int AddMeshes(Mesh m, Func<int> bufferPairQueueMeshIndex, List<XYZ> v, List<int> t, List<int> fi1, Autodesk.Revit.DB.Transform globalTransform, bool twoSided)
    {
        // Two-sided output also requires the global setting.
        twoSided &= Settings.Instance.AllowTwoSidedPolygons;
        int triangles = 0;
        if(m != null)
        {
            // A mesh with more vertices than triangle corners is copied as a soup: every corner
            // becomes a new vertex, so no vertex is shared.
            if(m.NumTriangles * 3 < m.Vertices.Count)
            { // build triangle soup
                for (int i = 0; i < m.NumTriangles; ++i)
                {
                    MeshTriangle mt = m.get_Triangle(i);
                    for (int j = 0; j < 3; j++)
                    {
                        t.Add(v.Count);
                        v.Add(UnitConverter.FeetToMeters(globalTransform.OfPoint(mt.get_Vertex(j))));
                    }
                    if (IdMapper != null)
                        fi1.Add(bufferPairQueueMeshIndex());
                    triangles++;
                    if(twoSided)
                    { // add flipped for f2
                        // The flipped copy reuses the three vertices just added, in order 0, 2, 1,
                        // which reverses the winding.
                        t.Add(v.Count - 3);
                        t.Add(v.Count - 1);
                        t.Add(v.Count - 2);
                        if (IdMapper != null)
                            fi1.Add(bufferPairQueueMeshIndex());
                        triangles++;
                    }
                }
            }
            else
            {
                for (int i = 0; i < m.NumTriangles; ++i)
                {
                    MeshTriangle mt = m.get_Triangle(i);
                    for (int j = 0; j < 3; j++)
                    {
                        // Indices are offset by the vertex count before this mesh's vertices are
                        // appended: with 10 vertices already in the list, mesh index 2 becomes 12.
                        // The vertices therefore have to be added after the indices are computed.
                        t.Add((int)mt.get_Index(j) + v.Count);
                    }
                    if (IdMapper != null)
                        fi1.Add(bufferPairQueueMeshIndex());
                    triangles++;
                    if(twoSided)
                    { // add flipped for f2
                        t.Add((int)mt.get_Index(0) + v.Count);
                        t.Add((int)mt.get_Index(2) + v.Count);
                        t.Add((int)mt.get_Index(1) + v.Count);
                        if (IdMapper != null)
                            fi1.Add(bufferPairQueueMeshIndex());
                        triangles++;
                    }
                }
                foreach(XYZ vertice in m.Vertices)
                {
                    v.Add(UnitConverter.FeetToMeters(globalTransform.OfPoint(vertice)));
                }
            }
        }
        return triangles;
    }

    /// <summary>
    /// Decides whether a geometry object is left out of the export. Objects with no graphics style,
    /// or with no style category, count as visible. Otherwise an object is hidden when its category
    /// is not visible in the UI, or when a view is set, the category allows visibility control in
    /// it, and the category is hidden there.
    /// </summary>
    public bool IsHiddenGeometry(Document doc, GeometryObject o)
    {
        try
        {
            ElementId elementId = o?.GraphicsStyleId;
            if (elementId == null || elementId == ElementId.InvalidElementId)
                return false;
            GraphicsStyle graphicsStyle = doc.GetElement(elementId) as GraphicsStyle;
            Category category = graphicsStyle?.GraphicsStyleCategory;
            if (category == null || graphicsStyle.GraphicsStyleCategory.Id == ElementId.InvalidElementId)
                return false;

            // With no viewFilter only the UI visibility counts. Any exception makes the geometry
            // count as hidden.
            bool useView = viewFilter != null && graphicsStyle.GraphicsStyleCategory.get_AllowsVisibilityControl(viewFilter);
            useView = useView && viewFilter.GetCategoryHidden(graphicsStyle.GraphicsStyleCategory.Id);
            return !graphicsStyle.GraphicsStyleCategory.IsVisibleInUI || useView;
        }
        catch(Autodesk.Revit.Exceptions.ArgumentException)
        {
            return true;
        }
        catch(Exception e)
        {
            Logger.LogTrace("Exception during ShouldHideBecauseUI", e);
            return true;
        }
    }

    /// <summary>
    /// Triangulates each face of a visible solid into the batch that matches its material and
    /// curvature, and returns the triangle count. A face whose triangulation or material lookup
    /// throws is skipped, and the remaining faces are still processed.
    /// </summary>
    private int AddSolidsAsBuildingElements(Document doc, Solid s, long idOverride, Func<int> bufferPairQueueMeshIndex, List<MeshGroup> tmpBuildingPieces, Autodesk.Revit.DB.Transform globalTransform, Autodesk.Revit.DB.Material material, bool forceMaterial, ColorSwatch materialId, float optimizeShortCoordinates)
    {
        if(IsHiddenGeometry(doc, s))
            return 0;
        int triangles = 0;
        try
        {
            foreach(Face f in s.Faces)
            {
                try
                {
                    Autodesk.Revit.DB.Material m = RevitGraphicsHelper.GetFaceMaterial(doc, f);
                    // The face's own material wins unless it has none or the element material was
                    // forced.
                    Autodesk.Revit.DB.Material faceMaterial = m == null || forceMaterial ? material : m;
                    bool useCurvedShading = HasNoMeshX(f);
                    // The level-of-detail argument comes from the caller: 0.4 when the global
                    // scale is above 10, otherwise 0.3.
                    Autodesk.Revit.DB.Mesh mesh = f.Triangulate(optimizeShortCoordinates);
                    if(mesh != null)
                    {
                        MeshGroup _buildingPiece = GetFitting(tmpBuildingPieces, faceMaterial, materialId, useCurvedShading);
                        triangles += AddMeshes(mesh, bufferPairQueueMeshIndex, _buildingPiece.Vertices, _buildingPiece.Triangles, _buildingPiece.SecondaryIndices, globalTransform, f.IsTwoSided);
                    }
                }
                catch(Exception) { continue; }
            }
        }
        catch(Exception) { }
        // Only solids that yielded triangles are reported to Progress.
        if (triangles > 0)
        {
            Progress?.AddSolid(idOverride, s, globalTransform);
        }
        return triangles;
    }

    /// <summary>
    /// Walks a geometry element recursively, picks a material per object, and returns the triangle
    /// count. Instances go back through this method, solids to AddSolidsAsBuildingElements, and
    /// meshes to AddMeshes. The fallback material for the whole element is its own material, then
    /// the caller's default, then the category material.
    /// </summary>
    private int AddElementWithGeometry(Document doc, GeometryElement ge, long idOverride, Func<int> bufferPairQueueMeshIndex, List<MeshGroup> tmpBuildingPieces, Autodesk.Revit.DB.Transform globalTransform, Autodesk.Revit.DB.Category category, Autodesk.Revit.DB.Material defaultMaterial, bool forceMaterial, ColorSwatch materialId, List<MeshBatch> buildingElements, int depth = 0)
    {
        if(ge == null)
            return 0;
        int triangles = 0;
        Autodesk.Revit.DB.Material geMaterial = ge.MaterialElement;
        if(geMaterial == null)
            geMaterial = defaultMaterial;
        if(geMaterial == null && category != null)
            geMaterial = category.Material;
        foreach(GeometryObject curGeo in ge)
        {
            if(IsHiddenGeometry(doc, curGeo))
                continue;
            var gs = doc.GetElement(curGeo.GraphicsStyleId) as GraphicsStyle;
            Autodesk.Revit.DB.Material material = null;
            Autodesk.Revit.DB.Category curCategory = null;
            // For each object, a mesh's own material wins, then the material of its graphics style
            // category, then the element fallback. The style category also replaces the inherited
            // category when present.
            Autodesk.Revit.DB.Mesh curMesh = curGeo as Autodesk.Revit.DB.Mesh;
            if(curMesh != null)
                material = RevitGraphicsHelper.GetMeshMaterial(doc, curMesh);
            if(material == null)
            {
                if(gs?.GraphicsStyleCategory != null)
                {
                    curCategory = gs.GraphicsStyleCategory;
                    if(curCategory.Material != null)
                        material = curCategory.Material;
                }
            }
            if(material == null)
                material = geMaterial;
            if(curCategory == null)
                curCategory = category;
            if(curGeo.Visibility == Visibility.Visible)
            {
                if(curGeo is GeometryInstance)
                {
                    GeometryInstance gi = curGeo as GeometryInstance;
                    Autodesk.Revit.DB.Transform instTrans = Autodesk.Revit.DB.Transform.Identity;
                    Autodesk.Revit.DB.Transform modifiedGlobalTransform = globalTransform;
                    // When the global scale is below 20, instance geometry is first fetched shrunk
                    // by 0.04 while the transform applied to it grows by 25, so their product
                    // stays at 1.
                    if(globalTransform.Scale < 20)
                    {
                        instTrans = instTrans.ScaleBasis(0.04);
                        modifiedGlobalTransform = modifiedGlobalTransform.ScaleBasis(25.0);
                    }
                    GeometryElement myge = null;
                    try
                    {
                        myge = gi.GetInstanceGeometry(instTrans);
                        if(myge != null)
                        {
                            var bbmy = myge.GetBoundingBox();
                            var dist = (bbmy.Max - bbmy.Min).GetLength();
                            // When the scaled bounding box diagonal lies between 0.03 and
                            // 10,000,000, the unscaled geometry is fetched for comparison. If the
                            // scaled diagonal times 10 still exceeds the unscaled one, the shrink
                            // did not take effect, so the unscaled geometry is used and the
                            // transform is scaled back by 0.04. Example: an unscaled diagonal of
                            // 100 with a scaled one of 4 gives 40, so the scaled copy is kept; a
                            // scaled diagonal of 100 gives 1000 and switches.
                            if(dist > 0.03 && dist < 10000000.0)
                            {
                                var mygens = gi.GetInstanceGeometry(Autodesk.Revit.DB.Transform.Identity);
                                if(mygens != null)
                                {
                                    var bbmygens = mygens.GetBoundingBox();
                                    var distgens = (bbmygens.Max - bbmygens.Min).GetLength();
                                    if(globalTransform.Scale < 20 && dist*10.0 > distgens)
                                    {
                                        myge = mygens;
                                        modifiedGlobalTransform = modifiedGlobalTransform.ScaleBasis(0.04);
                                    }
                                }
                            }
                        }
                        // The recursion passes this object's material and category as the defaults
                        // for the instance's contents.
                        int trig = AddElementWithGeometry(doc, myge, idOverride, bufferPairQueueMeshIndex, tmpBuildingPieces, modifiedGlobalTransform, curCategory, material, forceMaterial, materialId, buildingElements, depth+1);
                        triangles += trig;
                    }
                    catch(Autodesk.Revit.Exceptions.InternalException)
                    {
                        // An internal Revit error skips just this instance; any other error is
                        // logged and rethrown with the element id.
                        continue;
                    }
                    catch(Exception e)
                    {
                        ErrorDetailException ex = new ErrorDetailException(e.Message, MessageFactory.FromStringSlotFive(idOverride.ToString()));
                        if(myge != null)
                        {
                            Logger.LogError("Geometry Exception, visibility: " + ge.Id + " Child id: " + myge.Id, null);
                            throw ex;
                        }
                        else
                        {
                            Logger.LogError("Geometry Exception, visibility: " + idOverride, null);
                            throw ex;
                        }
                    }
                }
                else if(curGeo is Autodesk.Revit.DB.Solid)
                {
                    // Level of detail for triangulating the solid's faces, passed on through
                    // AddSolidsAsBuildingElements.
                    float optimize = globalTransform.Scale > 10 ? 0.4f : 0.3f;
                    int trig_i = AddSolidsAsBuildingElements(doc, curGeo as Autodesk.Revit.DB.Solid, idOverride, bufferPairQueueMeshIndex, tmpBuildingPieces, globalTransform, material, forceMaterial, materialId, optimize);
                    triangles += trig_i;
                }
                else if(curGeo is Autodesk.Revit.DB.Mesh)
                {
                    // Meshes and other non-solid objects clear this element's entry in Progress.
                    Progress?.ClearEntry(idOverride);
                    if(material == null)
                    {
                        try
                        {
                            // When no material was found, a non-public Material property is read
                            // by reflection; a failure leaves the material null.
                            PropertyInfo pInfo = curGeo.GetType().GetProperty("Material", BindingFlags.NonPublic | BindingFlags.Instance);
                            if(pInfo != null)
                            {
                                material = pInfo.GetValue(curGeo, null) as Autodesk.Revit.DB.Material;
                            }
                        }
                        catch(Exception) { }

                    }
                    MeshGroup _buildingPiece = GetFitting(tmpBuildingPieces, material, materialId);
                    // Free meshes are always requested two-sided, subject to the global setting
                    // checked inside AddMeshes.
                    int trig_i = AddMeshes(curGeo as Autodesk.Revit.DB.Mesh, bufferPairQueueMeshIndex, _buildingPiece.Vertices, _buildingPiece.Triangles, _buildingPiece.SecondaryIndices, globalTransform, true);
                    triangles += trig_i;
                }
                else
                {
                    Progress?.ClearEntry(idOverride);
                }
            }
        }
        return triangles;
    }

    /// <summary>
    /// Appends a parameters element. It holds the point location in meters when the element has
    /// one, plus one entry per parameter with its name, value and display string; parameters that
    /// are not strings get an empty value.
    /// </summary>
    private void AddElementWithParameters(XElement model, Element e)
    {
        XElement parameters = new XElement("parameters");
        model.Add(parameters);
        LocationPoint loc = e.Location as LocationPoint;
        if(loc != null)
        {
            parameters.SetAttributeValue("location", UnitConverter.FormatXYZInMeters(loc.Point));
        }
        foreach(Parameter p in e.Parameters)
        {
            string val = p.AsString() != null ? p.AsString() : String.Empty;
            string valString = p.AsValueString();
            string name = p.Definition.Name;
            XElement parameter = new XElement("parameter");
            parameter.SetAttributeValue("name", name);
            parameter.SetAttributeValue("value", val);
            parameter.SetAttributeValue("valueString", valString);
            parameters.Add(parameter);
        }
        parameters.SetAttributeValue("type", "revitMetaData");
    }

    /// <summary>
    /// Returns the first batch that matches: same colour key, same shininess and smoothness when a
    /// material is given, same curved-shading flag, and under 25,000,000 indices and 12,500,000
    /// vertices. Otherwise a new batch is created, appended and returned, so a full batch is
    /// followed by a fresh one with the same key.
    /// </summary>
    private static MeshGroup GetFitting(List<MeshGroup> tmpBuildingPieces, Autodesk.Revit.DB.Material material, ColorSwatch materialId, bool useCurvedShading = false)
    {
        MaterialKey key = RevitGraphicsHelper.ComputeRenderColor(material, materialId);
        foreach(MeshGroup buildingPiece in tmpBuildingPieces)
        {
            bool canFit = key == buildingPiece.Key;
            if(material != null)
                canFit &= material.Shininess == buildingPiece.Shininess && material.Smoothness == buildingPiece.Smoothness;
            canFit &= useCurvedShading == buildingPiece.IsDoubleSided;
            if(canFit && buildingPiece.Triangles.Count < 25000000 && buildingPiece.Vertices.Count < 25000000 / 2)
                return buildingPiece;
        }
        MeshGroup newBuildingPiece = new MeshGroup();
        newBuildingPiece.Key = key;
        newBuildingPiece.IsDoubleSided = useCurvedShading;
        if (material != null)
        {
            newBuildingPiece.Smoothness = material.Smoothness;
            newBuildingPiece.Shininess = material.Shininess;
            newBuildingPiece.MaterialName = material.Name;
        }
        tmpBuildingPieces.Add(newBuildingPiece);
        return newBuildingPiece;
    }

    /// <summary>
    /// Writes one batch as a buildingelement. It gets a material block with shading when the key is
    /// a real colour, then a mesh whose vertex and index data go into the buffer set while the XML
    /// records where they start. Returns true in every case.
    /// </summary>
    private bool AddElementFromKnownData(MeshGroup element, XElement WorkModelDefinition, ChunkSet buildingPieceBufferStorage)
    {
        XElement buildingElement = new XElement("buildingelement");
        WorkModelDefinition.Add(buildingElement);
        buildingElement.SetAttributeValue("id", element.Id);

        if (element.Key != MaterialKey.NoMaterial)
        {
            XElement buildingPiece = new XElement(ResourceStringLoader.LookupString(1372463844));
            buildingElement.Add(buildingPiece);
            // Falls back to the key's text, for example "(255,0,0,0)", when the batch has no
            // material name.
            string matname = element.MaterialName ?? element.Key.ToString();
            buildingPiece.SetAttributeValue("id", matname);
            XElement shading2 = new XElement("shading");
            buildingPiece.Add(shading2);
            int shininess = element.Shininess;
            int smoothness = element.Smoothness;
            int colorR = 204;
            int colorG = 204;
            int colorB = 204;
            string csException = null;
            try
            {
                // Diffuse is 80% and ambient 30% of each channel in integer arithmetic: red 255
                // gives 204 and 76, the same values used as defaults if the computation throws.
                colorR = element.Key.Red * 8 / 10;
                colorG = element.Key.Green * 8 / 10;
                colorB = element.Key.Blue * 8 / 10;
            }
            catch(Exception e) { csException = e.Message; }
            int ambientR = 76;
            int ambientG = 76;
            int ambientB = 76;
            try
            {
                ambientR = element.Key.Red * 3 / 10;
                ambientG = element.Key.Green * 3 / 10;
                ambientB = element.Key.Blue * 3 / 10;
            }
            catch(Exception e) { csException = e.Message; }
            // Each failing material name is reported once; later failures for the same name only
            // add it to the set again.
            if(csException != null)
            {
                if(!InvalidPipeSystemTypeNames().Contains(matname))
                    AddInvalidPipeSystemType(GetWarningText() + $"Revit material {matname} has an invalid color attribute: {csException}\n");
                InvalidPipeSystemTypeNames().Add(matname);
            }
            string separator = ResourceStringLoader.LookupString(1372535064);
            shading2.SetAttributeValue("ambient", ambientR.ToString() + separator + ambientG.ToString() + separator + ambientB.ToString());
            shading2.SetAttributeValue("diffuse", colorR.ToString() + separator + colorG.ToString() + separator + colorB.ToString());
            shading2.SetAttributeValue("specular", shininess.ToString() + separator + shininess.ToString() + separator + shininess.ToString());
            shading2.SetAttributeValue("emission", smoothness);
            // Transparency is stored as a fraction with a dot as decimal separator, so 50 becomes
            // "0.5"; any nonzero transparency also marks the material two-sided.
            shading2.SetAttributeValue("transparency", (element.Key.Transparency * 0.01f).ToString(RevitGeometryExporter.InvariantFormat));
            shading2.SetAttributeValue("isTwoSided", (element.Key.Transparency > 0).ToString());
        }

        XElement geometry = new XElement("geometry");
        if (element.IsDoubleSided)
            geometry.SetAttributeValue("correctTriangleDirection", "false");
        buildingElement.Add(geometry);
        XElement mesh = new XElement("mesh");
        geometry.Add(mesh);
        // Reserves three 4-byte floats per vertex; the chunk returned may be a new one when the
        // current chunk would pass its size limit.
        int bufferid = buildingPieceBufferStorage.ReserveChunk(element.Vertices.Count * 3 * 4, BufferKind.Unspecified);

        // Recorded before writing, so the layout offset is the start of this batch's vertices.
        WriteBuffer(mesh, buildingPieceBufferStorage, element.Vertices.Count, "float4", bufferid);
        if(!memoryStreams)
        {
            // The stored axis order is Y, Z, X.
            foreach (XYZ vertex in element.Vertices)
            {
                buildingPieceBufferStorage.GetChunk(bufferid).Writer.Write((float)vertex.Y);
                buildingPieceBufferStorage.GetChunk(bufferid).Writer.Write((float)vertex.Z);
                buildingPieceBufferStorage.GetChunk(bufferid).Writer.Write((float)vertex.X);
            }
        }
        else
        {
            // This branch writes Z negated and swaps the second and third index of each triangle,
            // reversing the winding. The swap changes the batch's own index list, which is then
            // written below.
            foreach (XYZ vertex in element.Vertices)
            {
                buildingPieceBufferStorage.GetChunk(bufferid).Writer.Write((float)vertex.Y);
                buildingPieceBufferStorage.GetChunk(bufferid).Writer.Write((float)(-vertex.Z));
                buildingPieceBufferStorage.GetChunk(bufferid).Writer.Write((float)vertex.X);
            }
            for (int i = 0; i < element.Triangles.Count - 2; i += 3)
            {
                int y = element.Triangles[i + 1];
                int z = element.Triangles[i + 2];
                element.Triangles[i + 2] = y;
                element.Triangles[i + 1] = z;
            }
        }

        {
            XElement polygons = new XElement("polygons");
            mesh.Add(polygons);
            // 16-bit indices are used when the vertex count is below 32768, which fits a signed
            // short.
            WriteIndices(polygons, buildingPieceBufferStorage, element.Triangles, element.Vertices.Count < 32768, false, false);
            if (IdMapper != null)
            {
                XElement bindicesE = new XElement("bindices");
                mesh.Add(bindicesE);
                // Secondary indices get 16 bits only when the list is non-empty and its largest
                // value is below 32768; an empty list uses 32 bits.
                WriteIndices(bindicesE, buildingPieceBufferStorage, element.SecondaryIndices, element.SecondaryIndices.Any() && element.SecondaryIndices.Max() < 32768, false, false);
            }
            return true;
        }
    }

    /// <summary>
    /// Writes the layout, count and format attributes for data that starts at the chunk's current
    /// position. The layout is "chunk.offset" for chunks after the first, and just the offset for
    /// chunk 0.
    /// </summary>
    private static void WriteBuffer(XElement e, ChunkSet buildingPieceBufferStorage, int count, string format, int bufferid)
    {
        MemoryStream ms;
        long offset = buildingPieceBufferStorage.GetChunk(bufferid).GetPosition();
        // Past 700,000,000 bytes, the memory stream's capacity is raised before the write to 110%
        // of the current length plus 12 bytes per item. The result is capped at 2,147,483,591 and
        // never lowered; for example, 1000 items need 12,000 more bytes.
        if(offset > 700000000L)
        {
            if(buildingPieceBufferStorage.GetChunk(bufferid).Writer.BaseStream is MemoryStream)
            {
                ms = buildingPieceBufferStorage.GetChunk(bufferid).Writer.BaseStream as MemoryStream;
                if(ms.Length + 12 * count > ms.Capacity)
                {
                    int newcapacity = Math.Max(ms.Capacity, (int)Math.Min(2147483591L, (ms.Length + 12 * count) * 11 / 10));
                    ms.Capacity = newcapacity;
                }
            }
        }
        if(bufferid > 0)
        {
            e.SetAttributeValue("layout", bufferid + "." + offset);
        }
        else
        {
            e.SetAttributeValue("layout", offset.ToString());
        }
        e.SetAttributeValue("vertices", count.ToString());
        e.SetAttributeValue("format", format);
    }

    private static void WriteIndices(XElement e, ChunkSet buildingPieceBufferStorage, List<int> indices, bool twoBytes, bool expandTriangleSoup, bool writeUnsigned = false)
    {
        // The format name is "uint", then "16" if unsigned, then 2 or 1 for two- or four-byte
        // items. So signed two-byte output is "uint2" and unsigned four-byte output is "uint161".
        string format = "uint" + (writeUnsigned ? "16" : "") + (twoBytes ? "2" : "1");
        // With expandTriangleSoup every fourth item is dropped, so 8 indices write 6.
        int n1 = expandTriangleSoup ? (indices.Count / 4) * 3 : indices.Count;
        int size = (twoBytes ? 2 : 4);
        // Two or four bytes per written item, with the chunk kind chosen to match the index width.
        int bufferid = buildingPieceBufferStorage.ReserveChunk(n1 * size, twoBytes ? BufferKind.Index16 : BufferKind.Index32);
        WriteBuffer(e, buildingPieceBufferStorage, n1, format, bufferid);
        for (int i = 0; i < indices.Count; i++)
        {
            if(expandTriangleSoup && (i & 3) == 3) continue;
            if(writeUnsigned)
            {
                if(twoBytes)
                    buildingPieceBufferStorage.GetChunk(bufferid).Writer.Write((ushort)indices[i]);
                else
                    buildingPieceBufferStorage.GetChunk(bufferid).Writer.Write((uint)indices[i]);
            }
            else
            {
                if(twoBytes)
                    buildingPieceBufferStorage.GetChunk(bufferid).Writer.Write((short)indices[i]);
                else
                    buildingPieceBufferStorage.GetChunk(bufferid).Writer.Write(indices[i]);
            }
        }
    }

    /// <summary>
    /// Adds one buffer element per chunk, named Buffers/Buffer00, Buffers/Buffer01 and so on, and
    /// delta-encodes in place the chunks typed Index16, Vertex or Index32. Each writer is flushed
    /// first so its memory stream holds every byte.
    /// </summary>
    private static void FinalizeBufferStorage(ChunkSet buildingPieceBufferStorage, XElement e)
    {
        for (int bufferIndex = 0; bufferIndex < buildingPieceBufferStorage.Chunks.Count; bufferIndex++)
        {
            var bufferElement = buildingPieceBufferStorage.GetChunk(bufferIndex);
            XElement buffer = new XElement("buffer");
            buffer.SetAttributeValue("file", "Buffers/Buffer" + bufferIndex.ToString("00"));
            bufferElement.Writer.Flush();
            // New delta compression
            if(bufferElement.Kind == BufferKind.Index16 || bufferElement.Kind == BufferKind.Vertex)
            {
                // The word count comes from the stream length, not from the underlying array,
                // which can be larger.
                int wordCount = bufferElement.GetLength2() / 2;
                BufferView u2s = new BufferView();
                // BufferView overlays the byte array, so it can be read and changed as shorts
                // without copying.
                u2s.Bytes = ((MemoryStream)bufferElement.Writer.BaseStream).GetBuffer();
                short[] buffer16bits = u2s.Shorts;
                if(bufferElement.Kind == BufferKind.Vertex)
                {
                    buffer.SetAttributeValue(ResourceStringLoader.LookupString(1372465048), ResourceStringLoader.LookupString(1372465011));
                    // Vertex words are regrouped into four planes: word 0 of every group of four
                    // first, then word 1, and so on. For example, a0 b0 c0 d0 a1 b1 c1 d1 becomes
                    // a0 a1 b0 b1 c0 c1 d0 d1. The copy is needed because writing in place would
                    // overwrite words not yet read.
                    short[] buf16cp = new short[wordCount];
                    Buffer.BlockCopy(buffer16bits, 0, buf16cp, 0, wordCount * 2);
                    for(int ii=0;ii < wordCount; ii += 4)
                    {
                        buffer16bits[ii/4 + 0] = buf16cp[ii];
                        buffer16bits[ii/4 + (wordCount/4)] = buf16cp[ii + 1];
                        buffer16bits[ii/4 + (wordCount/4)*2] = buf16cp[ii + 2];
                        buffer16bits[ii/4 + (wordCount/4)*3] = buf16cp[ii + 3];
                    }
                }
                buffer.SetAttributeValue(ResourceStringLoader.LookupString(1372465016), ResourceStringLoader.LookupString(1372465011));
                // Each word becomes the difference from the word before it. The loop runs from the
                // end so each subtraction still sees the original previous value: 5, 7, 10 becomes
                // 5, 2, 3.
                for(int i = wordCount - 1; i > 0; --i)
                {
                    buffer16bits[i] -= buffer16bits[i - 1];
                }
            }
            else if(bufferElement.Kind == BufferKind.Index32)
            {
                int wordCount = bufferElement.GetLength2() / 4;
                BufferView u2s = new BufferView();
                u2s.Bytes = ((MemoryStream)bufferElement.Writer.BaseStream).GetBuffer();
                int[] buffer32bits = u2s.Ints;
                buffer.SetAttributeValue(ResourceStringLoader.LookupString(1372465002), ResourceStringLoader.LookupString(1372465011));
                // The same backward delta encoding, applied to 4-byte words.
                for(int i = wordCount - 1; i > 0; --i)
                {
                    buffer32bits[i] -= buffer32bits[i - 1];
                }
            }
            e.Add(buffer);
        }
    }

    /// <summary>
    /// Flushes every chunk writer, then packages the XML stream and the chunks' memory streams in
    /// chunk order.
    /// </summary>
    private static void SaveToKmz(ChunkSet buildingPieceBufferStorage, MemoryStream memoryStream, string fileName)
    {
        foreach (BufferChunk chunk in buildingPieceBufferStorage.Chunks)
        {
            chunk.Writer.Flush();
        }
        SaveToKmz(buildingPieceBufferStorage.Chunks.Select(chunk => (MemoryStream)chunk.Writer.BaseStream).ToArray(), memoryStream, fileName);
    }

    /// <summary>
    /// Creates or overwrites the package file, with one part for the XML and one per buffer,
    /// suffixed 00, 01 and so on by index. The XML and each buffer are rewound before copying. Any
    /// failure is wrapped with the sizes of all streams, logged and thrown.
    /// </summary>
    private static void SaveToKmz(MemoryStream[] buffers, MemoryStream memoryStream, string fileName)
    {
        memoryStream.Seek(0, SeekOrigin.Begin);
        try
        {
            // Errors while writing the package are logged with the buffer sizes and rethrown.
            using (ZipPackage package = (ZipPackage)Package.Open(fileName, FileMode.Create))
            {
                PackagePart modelPart = package.CreatePart(new Uri(ResourceStringLoader.LookupString(1372464980), UriKind.Relative), ResourceStringLoader.LookupString(1372464975), CompressionOption.Normal);
                StreamCopier.CopyStream(memoryStream, modelPart?.GetStream());
                for (int i = 0; i < buffers.Length; i++)
                {
                    buffers[i].Seek(0, SeekOrigin.Begin);
                    PackagePart bufferPart = package.CreatePart(new Uri(ResourceStringLoader.LookupString(1372464952) + i.ToString("00"), UriKind.Relative), ResourceStringLoader.LookupString(1372464938), CompressionOption.Normal);
                    StreamCopier.CopyStream(buffers[i], bufferPart?.GetStream());
                }
            }
        }
        catch (Exception ex)
        {
            PackageWriteException packageException = new PackageWriteException(buffers, memoryStream, ResourceStringLoader.LookupString(1372464896) + fileName + ResourceStringLoader.LookupString(1372527539), ex);
            Logger.LogError(string.Format(ResourceStringLoader.LookupString(1372464872), packageException), packageException);
            throw packageException;
        }
    }

    /// <summary>
    /// Compares points with Revit's tolerance-based IsAlmostEqualTo, while the hash XORs the exact
    /// hashes of the three coordinates.
    /// </summary>
    public sealed class XyzComparer : EqualityComparer<XYZ>
    {
        public override int GetHashCode(XYZ co)
        {
            int hash = co.X.GetHashCode();
            hash ^= co.Y.GetHashCode();
            hash ^= co.Z.GetHashCode();
            return hash;
        }

        public override bool Equals(XYZ x, XYZ y)
        {
            return x.IsAlmostEqualTo(y);
        }
    }

    /// <summary>
    /// Render colour of a batch. NoMaterial, with every field -1, marks batches without a colour,
    /// which get no material block in the XML.
    /// </summary>
    public struct MaterialKey
    {
        public int Red;
        public int Green;
        public int Blue;
        public int Transparency;
        public MaterialKey(int csColorR, int csColorG, int csColorB, int csTransparency)
        {
            Red = csColorR;
            Green = csColorG;
            Blue = csColorB;
            Transparency = csTransparency;
        }
        public static readonly MaterialKey NoMaterial = new MaterialKey(-1, -1, -1, -1);
        public static bool operator == (MaterialKey o1, MaterialKey o2) {
            return o1.Red == o2.Red && o1.Green == o2.Green && o1.Blue == o2.Blue &&
        o1.Transparency == o2.Transparency;
        }
        public static bool operator != (MaterialKey o1, MaterialKey o2) {
            return !(o1.Red == o2.Red && o1.Green == o2.Green && o1.Blue == o2.Blue &&
        o1.Transparency == o2.Transparency);
        }

        /// <summary>
        /// Used as the material id when a batch has no material name.
        /// </summary>
        public override string ToString() {
            return string.Format("({0},{1},{2},{3})",
              this.Red, this.Green, this.Blue, this.Transparency);
        }
    }

    /// <summary>
    /// One binary output stream plus the kind of data it holds; its position and length are read as
    /// int.
    /// </summary>
    public sealed class BufferChunk
    {
        public System.IO.BinaryWriter Writer;
        public BufferKind Kind;
        public int GetPosition()
        {
            return (int)Writer.BaseStream.Position;
        }

        public int GetLength2()
        {
            return (int)Writer.BaseStream.Length;
        }

        public void CloseStream()
        {
            Writer.Close();
            Writer.Dispose();
        }
    }

    /// <summary>
    /// Carries the lengths of the buffer streams and of the XML stream at the time of failure.
    /// ToString lists them, for example "Size of buffers: (100 + 200) Size of compressed geometry:
    /// (50)", followed by the base text.
    /// </summary>
    public sealed class PackageWriteException : System.Exception
    {
        private readonly long[] csBuffers;
        private readonly long length;

        public PackageWriteException(System.IO.MemoryStream[] ms, System.IO.MemoryStream m)
        {
            csBuffers = ms.Select(stream => stream.Length).ToArray();
            length = m.Length;
        }

        public PackageWriteException(System.IO.MemoryStream[] ms, System.IO.MemoryStream m, string str)
          : base(str)
        {
            csBuffers = ms.Select(stream => stream.Length).ToArray();
            length = m.Length;
        }

        public PackageWriteException(System.IO.MemoryStream[] ms, System.IO.MemoryStream m, string str, System.Exception ex)
          : base(str, ex)
        {
            csBuffers = ms.Select(stream => stream.Length).ToArray();
            length = m.Length;
        }

        public override string ToString() {
            return string.Format("Size of buffers: ({0}) Size of compressed geometry: ({1}) {2}",
                string.Join(" + ", csBuffers), length, base.ToString());
        }
    }

    /// <summary>
    /// Places the three array references at the same offset, so one byte array can be reached as a
    /// byte, short or int array without a copy.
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
    /// Owns the output chunks and hands out chunk indices by data kind, opening a new chunk when
    /// one would grow past 700,000,000 bytes. Dispose closes every writer and empties the list.
    /// </summary>
    public sealed class ChunkSet : IDisposable
    {
        public List<BufferChunk> Chunks = new List<BufferChunk>();
        /// <summary>
        /// With true it starts with Index16, Index32 and Vertex chunks at indices 0, 1 and 2; with
        /// false, with one unspecified chunk.
        /// </summary>
        public ChunkSet(bool memoryStreams)
        {
            if(memoryStreams)
            {
                Chunks.Add(new BufferChunk { Kind = BufferKind.Index16, Writer = new System.IO.BinaryWriter(new System.IO.MemoryStream()) });
                Chunks.Add(new BufferChunk { Kind = BufferKind.Index32, Writer = new System.IO.BinaryWriter(new System.IO.MemoryStream()) });
                Chunks.Add(new BufferChunk { Kind = BufferKind.Vertex, Writer = new System.IO.BinaryWriter(new System.IO.MemoryStream()) });
            }
            else
                Chunks.Add(new BufferChunk { Writer = new System.IO.BinaryWriter(new System.IO.MemoryStream()) });
        }

        public BufferChunk GetChunk(int i)
        {
            return Chunks[i];
        }

        public void Dispose()
        {
            foreach(BufferChunk bp in Chunks)
            {
                bp.CloseStream();
            }
            Chunks.Clear();
        }

        /// <summary>
        /// Returns the last chunk of the requested kind, else the last unspecified chunk, else the
        /// last chunk of any kind.
        /// </summary>
        public int FindChunkIndex(BufferKind bufferIndexType)
        {
            for (int i = Chunks.Count - 1; i >= 0; i--)
            {
                if (Chunks[i].Kind == bufferIndexType)
                    return i;
            }
            for (int i = Chunks.Count - 1; i >= 0; i--)
            {
                if (Chunks[i].Kind == BufferKind.Unspecified)
                    return i;
            }
            return Chunks.Count - 1;
        }

        /// <summary>
        /// Only checks for room; nothing is written here. A chunk at 699,999,000 bytes asked for
        /// 2,000 more is left alone, and a new chunk of the same kind is added and its index
        /// returned.
        /// </summary>
        public int ReserveChunk(int size, BufferKind bufferIndexType)
        {
            int result = FindChunkIndex(bufferIndexType);
            if (Chunks[result].GetLength2() + size > 700000000)
            {
                Chunks.Add(new BufferChunk { Writer = new System.IO.BinaryWriter(new System.IO.MemoryStream()), Kind = Chunks[result].Kind });
                return Chunks.Count - 1;
            }
            else
                return result;
        }
    }

    private sealed class MeshBatch
    {
        public List<MaterialKey> MaterialKeys = new List<MaterialKey>();
        public List<int> Indices = new List<int>();
        public List<XYZ> Vertices = new List<XYZ>();
    }

    /// <summary>
    /// One batch of triangles that share a colour key, material settings and curved flag. Triangles
    /// holds three vertex indices per triangle; SecondaryIndices holds one value per triangle when
    /// IdMapper is set.
    /// </summary>
    private sealed class MeshGroup
    {
        public string MaterialName;
        public int Shininess;
        public int Smoothness;
        public MaterialKey Key;
        public bool IsDoubleSided;
        public string Id = string.Empty;
        public List<XYZ> Vertices = new List<XYZ>();
        public List<int> Triangles = new List<int>();
        public List<int> SecondaryIndices = new List<int>();
    }

    /// <summary>
    /// The quantization set relies on the default value equality of this struct, comparing all
    /// three fields.
    /// </summary>
    private struct QuantizedPoint
    {
        public int QuantizedX;
        public int QuantizedY;
        public int QuantizedZ;
    }
}
