/*
 * Exports the visible, non-type elements of a Revit document as triangle meshes grouped by
 * material, optionally limited to one view, and writes them into a zip package that holds an XML
 * description and binary buffers. ExportGeometry builds the XML root and a BufferSet, then
 * ExportElements walks the elements, picks a material for each one and hands its geometry to
 * AddGeometry. AddGeometry recurses through instances and sends solids and meshes through AddSolid
 * and AddMesh into MeshBatch lists chosen by GetBatch. After the walk, each batch's vertices are
 * merged and WriteBatch appends floats and indices to the buffers while recording their offsets in
 * the XML. WriteBufferList then delta-encodes the integer buffers, and WritePackage copies the XML
 * and every buffer into the package.
 */
using Autodesk.Revit.DB;
using Calbedex.Plugins.Revit;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Linq;

public sealed partial class GeometryExporter
{
  /// <summary>
  /// Built-in parameter ids given by raw value. The constructor turns them into display labels, so
  /// they can be looked up by name through ParametersMap.
  /// </summary>
  private const BuiltInParameter SystemTypeParameter = (BuiltInParameter)(-1140334);

  private const BuiltInParameter SystemNameParameter = (BuiltInParameter)(-1140324);

  /// <summary>
  /// Elements in these three categories have only their parameters written, as info elements.
  /// ExportElements adds them before any geometry is walked.
  /// </summary>
  private const BuiltInCategory InfoCategory1 = (BuiltInCategory)(-2001120);

  private const BuiltInCategory InfoCategory2 = (BuiltInCategory)(-2008087);

  private const BuiltInCategory InfoCategory3 = (BuiltInCategory)(-2000520);

  /// <summary>
  /// Labels of the two parameters above, read once per exporter and used as ParametersMap keys
  /// while resolving MEP materials.
  /// </summary>
  private readonly string systemTypeParameterName;

  private readonly string systemNameParameterName;

  /// <summary>
  /// Set by ExportGeometry for each export. When true, WriteBatch negates Z and reverses triangle
  /// winding.
  /// </summary>
  private bool mirrorZ;

  /// <summary>
  /// View of the current export. Null means the whole document, and IsGraphicsStyleHidden then
  /// treats nothing as hidden.
  /// </summary>
  private View view;

  /// <summary>
  /// When null, AddMesh collects no per-triangle element indices, and WriteBatch and WriteChunk
  /// write no element-index streams.
  /// </summary>
  public ElementIndexTable ElementIndexes;

  /// <summary>
  /// Receives Record calls for solids that produced triangles, and Invalidate calls for elements
  /// that contain meshes or other non-curve objects.
  /// </summary>
  public DocumentContext Reporter;

  /// <summary>
  /// Accumulated warnings. Reset to null at the start of each export and turned into an empty
  /// string by GetWarningText when first read.
  /// </summary>
  private string warningText;

  /// <summary>
  /// Material names already warned about in WriteBatch, so each name adds warning text at most once
  /// per export.
  /// </summary>
  private HashSet<string> reportedMaterials;

  public GeometryExporter() : base()
  {
    this.systemTypeParameterName = LabelUtils.GetLabelFor(SystemTypeParameter);
    this.systemNameParameterName = LabelUtils.GetLabelFor(SystemNameParameter);
  }

  /// <summary>
  /// Number format shared by all exports, taken from a fixed culture. Passing false ignores user
  /// overrides, so transparency values written by WriteBatch use the same decimal separator on
  /// every machine.
  /// </summary>
  public static NumberFormatInfo NumberFormat = new CultureInfo(StringResolver.ResolveString(-1736875274), false).NumberFormat;

  /// <summary>
  /// Appends points to target with axes reordered to (Y, Z, X). With quantization zero, every point
  /// is copied without deduplication. Otherwise each coordinate is scaled by quantization and
  /// truncated toward zero to an int, and the point is kept only if that grid cell is not already
  /// in seen, which is shared across all batches of one export. Example with quantization 10: X =
  /// 1.234 gives 12 and is written back as 1.2; X = -1.27 gives -12 and comes back as -1.2.
  /// </summary>
  private void AddQuantizedPoints(List<XYZ> source, List<XYZ> target, float quantization, HashSet<QuantizedPoint> seen)
  {
    if (quantization == 0f)
    {
      foreach (XYZ xyz in source)
      {
        target.Add(new XYZ(xyz.Y, xyz.Z, xyz.X));
      }
    }
    else
    {
      foreach (XYZ xyz2 in source)
      {
        QuantizedPoint item = default(QuantizedPoint);
        item.QuantizedY = (int)(xyz2.Y * (double)quantization);
        item.QuantizedZ = (int)(xyz2.Z * (double)quantization);
        item.QuantizedX = (int)(xyz2.X * (double)quantization);
        QuantizedPoint item2 = item;
        if (!seen.Contains(item2))
        {
          seen.Add(item2);
          target.Add(new XYZ((double)(item2.QuantizedY / quantization), (double)(item2.QuantizedZ / quantization), (double)(item2.QuantizedX / quantization)));
        }
      }
    }
  }

  /// <summary>
  /// Curved face types. AddSolid uses the result to keep curved and flat faces in separate batches.
  /// </summary>
  private bool IsCurvedFace(Face face)
  {
    return face is CylindricalFace || face is ConicalFace || face is HermiteFace || face is RevolvedFace;
  }

  /// <summary>
  /// Never returns null; a cleared value becomes an empty string on first read.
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
  /// Runs one complete export to path and returns the total triangle count. transparentArea
  /// receives the summed area of triangles in batches whose transparency is above zero. When points
  /// is not null, it collects every exported vertex, deduplicated by grid when quantization is
  /// nonzero. offset is added to every vertex before area and points are computed.
  /// </summary>
  public int ExportGeometry(Document document, string path, bool flipZ, bool regenerate, View view, out double transparentArea, List<XYZ> points, float quantization, XYZ offset, DocumentContext reporter)
  {
    // Clears per-export warning state so that messages from an earlier export on the same instance
    // are not carried over.
    this.SetWarningText(null);
    this.SetReportedMaterials(null);
    this.Reporter = reporter;
    this.view = view;
    Logger.Info(StringResolver.ResolveString(-1736922789), null);
    // Regeneration is optional and runs before the geometry options are built, so the geometry
    // reflects pending changes.
    if (regenerate)
    {
      document.Regenerate();
    }
    this.mirrorZ = flipZ;
    Autodesk.Revit.DB.Options options = document.Application.Create.NewGeometryOptions();
    if (options != null)
    {
      // Geometry references are not computed and non-visible objects are excluded. Assigning the
      // view makes Revit return view-specific geometry.
      options.ComputeReferences = false;
      options.IncludeNonVisibleObjects = false;
      if (view != null)
      {
        options.View = view;
      }
    }
    XDocument xdocument = new XDocument(new XDeclaration(StringResolver.ResolveString(-1736847642), StringResolver.ResolveString(-1736847624), StringResolver.ResolveString(-1736847668)), Array.Empty<object>());
    XElement xelement = new XElement(StringResolver.ResolveString(-1736922972));
    xdocument.Add(xelement);
    int result;
    using (MemoryStream memoryStream = new MemoryStream())
    {
      using (BufferSet buffers = new BufferSet(false))
      {
        result = this.ExportElements(document, xdocument, options, xelement, buffers, view, out transparentArea, points, quantization, offset);
        // Must run after all batches are written. It flushes the buffers, delta-encodes their
        // contents in place, and adds the buffer descriptors to the XML before the document is
        // saved.
        GeometryExporter.WriteBufferList(xelement, buffers);
        // XML is written as UTF-8 into memory so it can be copied into the package after the
        // buffers are finalized.
        System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(memoryStream, new System.Text.UTF8Encoding(false));
        xdocument.Save(xmlTextWriter);
        xmlTextWriter.Flush();
        Logger.Debug(StringResolver.ResolveString(-1736922952), null);
        // Packaging happens while the BufferSet is still open; its Dispose closes the writers and
        // their streams afterwards.
        GeometryExporter.WritePackage(buffers, memoryStream, path);
      }
    }
    return result;
  }

  /// <summary>
  /// Walks the elements, resolves materials, collects geometry into batches, then compacts and
  /// writes each batch. Returns the triangle count summed over batches that have at least one
  /// index.
  /// </summary>
  private int ExportElements(Document document, XDocument xdocument, Autodesk.Revit.DB.Options options, XElement root, BufferSet buffers, View view, out double transparentArea, List<XYZ> points, float quantization, XYZ offset)
  {
    FilteredElementCollector filteredElementCollector;
    // A view limits collection to the elements visible in it; otherwise every element in the
    // document is considered.
    if (view != null)
    {
      filteredElementCollector = new FilteredElementCollector(document, view.Id);
    }
    else
    {
      filteredElementCollector = new FilteredElementCollector(document);
    }
    List<MeshBatch> list = new List<MeshBatch>();
    List<MeshChunk> list2 = new List<MeshChunk>();
    int num = 0;
    FilteredElementCollector infoCollector = new FilteredElementCollector(document);
    // Info elements for the three categories are written even when a view is given, because
    // infoCollector always covers the whole document.
    foreach (Element infoElement in infoCollector.OfCategory(InfoCategory1).UnionWith(new FilteredElementCollector(document).OfCategory(InfoCategory2).UnionWith(new FilteredElementCollector(document).OfCategory(InfoCategory3))))
    {
      this.AddElementInfo(root, infoElement);
    }
    GC.Collect();
    Autodesk.Revit.DB.Transform transform = Autodesk.Revit.DB.Transform.Identity;
    // In a family document the geometry is shifted so the selected reference planes meet at the
    // origin. Each plane whose parameter, looked up by name, is nonzero contributes its origin
    // projected onto its normal axis: a plane with normal (1,0,0) and origin (3,5,7) adds (3,0,0).
    // With one such plane per axis, the sum is their intersection, and the transform moves that
    // point to zero.
    if (document.IsFamilyDocument)
    {
      XYZ xyz4 = new XYZ(0.0, 0.0, 0.0);
      foreach (Element element3 in new FilteredElementCollector(document).OfClass(typeof(ReferencePlane)))
      {
        ReferencePlane referencePlane = element3 as ReferencePlane;
        Parameter parameter = referencePlane.ParametersMap.Contains(StringResolver.ResolveString(-1736922994)) ? referencePlane.ParametersMap[StringResolver.ResolveString(-1736922994)] : null;
        if (parameter != null && parameter.AsInteger() != 0)
        {
          XYZ origin2 = referencePlane.GetPlane().Origin;
          XYZ normal = referencePlane.GetPlane().Normal;
          xyz4 += new XYZ(origin2.X * Math.Abs(normal.X), origin2.Y * Math.Abs(normal.Y), origin2.Z * Math.Abs(normal.Z));
        }
      }
      transform.Origin = -xyz4;
    }
    List<ParameterFilterElement> filters = new List<ParameterFilterElement>();
    // If view is null or reading its filters fails, filters stays empty and element graphics are
    // resolved without filters.
    try
    {
      filters = GeometryExporter.GetViewFilters(view.GetFilters(), document, true);
    }
    catch
    {
    }
    // Maps MEP system type names to materials. It is null if building it failed, which the later
    // lookups check for.
    Dictionary<string, Material> dictionary = this.GetSystemTypeMaterials(document);
    using (IEnumerator<Element> enumerator = filteredElementCollector.WhereElementIsNotElementType().GetEnumerator())
    {
      while (enumerator.MoveNext())
      {
        Element element = enumerator.Current;
        if (element != null)
        {
          bool flag = false;
          bool flag2 = false;
          // Reading the category name is wrapped so that a failure becomes an export error naming
          // the element id and category id, which aborts the whole export.
          try
          {
            flag2 = element?.Category?.Name == StringResolver.ResolveString(-1736922981);
          }
          catch (Exception ex)
          {
            throw new RevitExportHelpers.ExportWorker.ExportFailedException(string.Concat(string.Format(StringResolver.ResolveString(-1736922906), element?.Id, ex.Message), string.Format(StringResolver.ResolveString(-1736922926), element?.Category?.Id)));
          }
          // Elements whose category name matches are written as info only and contribute no
          // geometry.
          if (element?.Category != null & flag2)
          {
            this.AddElementInfo(root, element);
          }
          else
          {
            GeometryElement geometryElement = element.get_Geometry(options);
            if (geometryElement != (Autodesk.Revit.DB.GeometryObject)null && geometryElement.Visibility == Visibility.Visible)
            {
              // In family documents, host objects are skipped; every other visible element with
              // geometry is exported.
              if (!document.IsFamilyDocument || !(element is HostObject))
              {
                Material material = null;
                MaterialScope scope = MaterialResolver.ResolveElementGraphics(document, view, filters, element);
                // The material is chosen in three steps, each tried only while it is still null:
                // the element's system type parameter, the systems of its MEP connectors, then a
                // material parameter looked up by name. The first two set flag, which makes the
                // material override face materials in AddSolid. Any exception keeps whatever was
                // found so far.
                try
                {
                  ElementId elementId = element.ParametersMap.Contains(this.systemTypeParameterName) ? element.ParametersMap[this.systemTypeParameterName]?.AsElementId() : null;
                  if (elementId != (Autodesk.Revit.DB.ElementId)null)
                  {
                    string text = document.GetElement(elementId)?.Name;
                    if (text != null && dictionary != null && dictionary.ContainsKey(text))
                    {
                      Material material2;
                      dictionary.TryGetValue(text, out material2);
                      if (material2 != null)
                      {
                        material = material2;
                        flag = true;
                      }
                    }
                  }
                  if (material == null)
                  {
                    MEPModel mepmodel = (element as FamilyInstance)?.MEPModel;
                    if (mepmodel != null && dictionary != null)
                    {
                      ConnectorManager connectorManager = mepmodel.ConnectorManager;
                      // Only the first token of the element's system name value, split at commas
                      // and spaces, is compared. Connectors without a system are skipped. A
                      // connected system whose first space-separated name token differs clears the
                      // material and stops the loop; otherwise that system type's material is
                      // taken, so the last matching connector wins. A type name missing from the
                      // map still sets flag with a null material, which leaves the third step to
                      // run.
                      if (connectorManager != null && connectorManager.Connectors.Size > 0)
                      {
                        ConnectorSetIterator connectorSetIterator = connectorManager.Connectors.ForwardIterator();
                        string text2 = element.ParametersMap.Contains(this.systemNameParameterName) ? element.ParametersMap[this.systemNameParameterName]?.AsString()?.Split(new char[]
                        {
                            ',',
                            ' '
                        })[0].Trim() : null;
                        while (text2 != null && connectorSetIterator.MoveNext())
                        {
                          Autodesk.Revit.DB.Connector connector = connectorSetIterator.Current as Autodesk.Revit.DB.Connector;
                          if (!(connector?.MEPSystem?.GetTypeId() == (Autodesk.Revit.DB.ElementId)null))
                          {
                            if (connector.MEPSystem.Name.Split(new char[]
                            {
                                    ' '
                            })[0] != text2)
                            {
                              material = null;
                              flag = false;
                              break;
                            }
                            string name = document.GetElement(connector.MEPSystem.GetTypeId()).Name;
                            Material material3;
                            dictionary.TryGetValue(name, out material3);
                            material = material3;
                            flag = true;
                          }
                        }
                      }
                    }
                  }
                  if (material == null)
                  {
                    Parameter parameter3 = element.ParametersMap.Contains(StringResolver.ResolveString(-1736923126)) ? element.ParametersMap[StringResolver.ResolveString(-1736923126)] : null;
                    if (parameter3 != null)
                    {
                      material = (document.GetElement(parameter3.AsElementId()) as Material);
                    }
                  }
                }
                catch (Exception)
                {
                }
                // The element-index lambda runs once per triangle, and only when ElementIndexes is
                // set. transform carries the family origin shift, or identity in project
                // documents.
                this.AddGeometry(document, geometryElement, ElementIdConverter.ToLong(element.Id), () => this.ElementIndexes.GetCategoryCode(element, true), list, transform, element?.Category, material, flag, scope, list2, 0);
              }
            }
          }
        }
      }
    }
    // Second pass over the batches: merge duplicate vertices, measure transparent area and write
    // each batch.
    int num2 = 0;
    transparentArea = 0.0;
    HashSet<QuantizedPoint> hashSet = new HashSet<QuantizedPoint>();
    // The offset's components are taken in Z, X, Y order and added to every vertex of every batch.
    XYZ pointOffset = (offset != null) ? new XYZ(offset.Z, offset.X, offset.Y) : XYZ.Zero;
    GC.Collect();
    foreach (MeshBatch batch in list)
    {
      if (batch.TriangleIndices.Any<int>())
      {
        // Counted before merging; merging only rewrites indices, so the triangle count does not
        // change.
        num2 += batch.TriangleIndices.Count / 3;
        Dictionary<XYZ, int> dictionary2 = new Dictionary<XYZ, int>(new VertexComparer());
        List<XYZ> list3 = new List<XYZ>();
        XYZ xyz5 = XYZ.Zero;
        XYZ xyz6 = XYZ.Zero;
        for (int i = 0; i < batch.TriangleIndices.Count; i++)
        {
          XYZ xyz7 = batch.Vertices[batch.TriangleIndices[i]] + pointOffset;
          // A triangle's area is half the length of the cross product of two of its edges: corners
          // (0,0,0), (1,0,0) and (0,1,0) give |(0,0,1)| / 2 = 0.5. Only batches with a set key and
          // transparency above zero are counted.
          if (batch.Key != MaterialKey.Unset && batch.Key.Transparency > 0)
          {
            switch (i % 3)
            {
              case 0:
                xyz5 = xyz7;
                break;
              case 1:
                xyz6 = xyz7;
                break;
              case 2:
                transparentArea += (xyz6 - xyz5).CrossProduct(xyz7 - xyz5).GetLength() * 0.5;
                break;
            }
          }
          int num3;
          // Vertices that the comparer treats as equal share one slot. Each index is rewritten to
          // point into the compacted list, so a corner shared by two triangles is stored once.
          if (!dictionary2.TryGetValue(xyz7, out num3))
          {
            num3 = list3.Count;
            dictionary2.Add(xyz7, num3);
            list3.Add(xyz7);
          }
          batch.TriangleIndices[i] = num3;
        }
        batch.Vertices = list3;
        // Batches without an id get a resolved prefix plus a running number counted over unnamed
        // batches only, so they are numbered 0, 1, 2 in order.
        if (batch.Id == string.Empty)
        {
          string head = StringResolver.ResolveString(-1736923111);
          int number = num++;
          batch.Id = head + number.ToString();
        }
        this.WriteBatch(batch, root, buffers);
        if (points != null)
        {
          // hashSet is shared across batches, so with quantization a grid cell used by two batches
          // is added only once.
          this.AddQuantizedPoints(list3, points, quantization, hashSet);
        }
      }
    }
    return num2;
  }

  /// <summary>
  /// Keys are system type names. Types without a Material element are left out, and the first type
  /// with a given name wins. Any exception returns null instead of a partial map.
  /// </summary>
  private Dictionary<string, Material> GetSystemTypeMaterials(Document document)
  {
    Dictionary<string, Material> result;
    try
    {
      Dictionary<string, Material> dictionary = new Dictionary<string, Material>();
      foreach (MEPSystemType mepsystemType in new FilteredElementCollector(document).OfClass(typeof(MEPSystemType)).WhereElementIsElementType()
                                              .Select(elem => elem as MEPSystemType)
                                              .Where(q => q != null))
      {
        Material material = document.GetElement(mepsystemType.MaterialId) as Material;
        if (material != null && !dictionary.ContainsKey(mepsystemType.Name))
        {
          dictionary[mepsystemType.Name] = material;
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
  /// Resolves filter ids to ParameterFilterElement objects, dropping ids that resolve to any other
  /// kind of element. reverse flips the list order.
  /// </summary>
  private static List<ParameterFilterElement> GetViewFilters(ICollection<ElementId> filterIds, Document document, bool reverse)
  {
    List<ParameterFilterElement> list = filterIds.Select(new Func<ElementId, Element>(document.GetElement)).OfType<ParameterFilterElement>().ToList<ParameterFilterElement>();
    if (reverse)
    {
      list.Reverse();
    }
    return list;
  }

  /// <summary>
  /// Appends a Revit mesh to a batch's lists, transforming each point and converting it from feet
  /// to meters. Returns the number of triangles added, back faces included. A mesh with more
  /// vertices than triangle corners is emitted unshared, with three fresh vertices per triangle.
  /// Otherwise triangle indices are offset by the vertex count at entry, and the mesh's own
  /// vertices are appended after the loop. Example: 2 triangles and 4 vertices with 10 vertices
  /// already in the batch gives 6 &gt;= 4, so the indices point at 10 to 13.
  /// </summary>
  private int AddMesh(Mesh mesh, Func<int> getElementIndex, List<XYZ> vertices, List<int> indices, List<int> elementIds, Autodesk.Revit.DB.Transform transform, bool twoSided)
  {
    // Back faces are added only if both the caller and the global setting allow them.
    twoSided &= Settings.Instance.AllowTwoSidedPolygons;
    int num = 0;
    if (mesh != (Autodesk.Revit.DB.GeometryObject)null)
    {
      if (mesh.NumTriangles * 3 < mesh.Vertices.Count)
      {
        for (int i = 0; i < mesh.NumTriangles; i++)
        {
          MeshTriangle meshTriangle = mesh.get_Triangle(i);
          for (int j = 0; j < 3; j++)
          {
            XYZ xyz = meshTriangle.get_Vertex(j);
            indices.Add(vertices.Count);
            vertices.Add(UnitConverter.FeetToMeters(transform.OfPoint(xyz)));
          }
          if (this.ElementIndexes != null)
          {
            elementIds.Add(getElementIndex());
          }
          num++;
          // The back face reuses the three vertices just added with the last two swapped, which
          // reverses its winding.
          if (twoSided)
          {
            indices.Add(vertices.Count - 3);
            indices.Add(vertices.Count - 1);
            indices.Add(vertices.Count - 2);
            if (this.ElementIndexes != null)
            {
              elementIds.Add(getElementIndex());
            }
            num++;
          }
        }
      }
      else
      {
        for (int k = 0; k < mesh.NumTriangles; k++)
        {
          MeshTriangle meshTriangle2 = mesh.get_Triangle(k);
          for (int l = 0; l < 3; l++)
          {
            indices.Add((int)meshTriangle2.get_Index(l) + vertices.Count);
          }
          if (this.ElementIndexes != null)
          {
            elementIds.Add(getElementIndex());
          }
          num++;
          // The same back face, using index order 0, 2, 1. vertices.Count has not changed yet, so
          // the offset matches the one used above.
          if (twoSided)
          {
            indices.Add((int)meshTriangle2.get_Index(0) + vertices.Count);
            indices.Add((int)meshTriangle2.get_Index(2) + vertices.Count);
            indices.Add((int)meshTriangle2.get_Index(1) + vertices.Count);
            if (this.ElementIndexes != null)
            {
              elementIds.Add(getElementIndex());
            }
            num++;
          }
        }
        // Appended only after the index loop, because the indices above were offset by the count
        // taken before these vertices.
        foreach (XYZ xyz2 in mesh.Vertices)
        {
          vertices.Add(UnitConverter.FeetToMeters(transform.OfPoint(xyz2)));
        }
      }
    }
    return num;
  }

  public bool IsGraphicsStyleHidden(Document document, GeometryObject geometryObject)
  {
    try
    {
      ElementId graphicsStyleId = geometryObject?.GraphicsStyleId;
      // Objects with no graphics style, or whose style has no valid category, count as visible.
      if (graphicsStyleId == (Autodesk.Revit.DB.ElementId)null || graphicsStyleId == ElementId.InvalidElementId)
      {
        return false;
      }
      GraphicsStyle graphicStyle = document.GetElement(graphicsStyleId) as GraphicsStyle;
      Category category = null;
      if (graphicStyle != null)
      {
        category = graphicStyle.GraphicsStyleCategory;
      }
      if (category == null || graphicStyle.GraphicsStyleCategory.Id == ElementId.InvalidElementId)
      {
        return false;
      }
      // Hidden means the category allows visibility control in the view and is hidden there. Any
      // lookup failure counts as hidden, so the object is skipped. With no view, nothing is
      // hidden.
      if (this.view == null)
      {
        return false;
      }
      return graphicStyle.GraphicsStyleCategory.get_AllowsVisibilityControl(this.view) & this.view.GetCategoryHidden(graphicStyle.GraphicsStyleCategory.Id);
    }
    catch (Autodesk.Revit.Exceptions.ArgumentException)
    {
      return true;
    }
    catch (Exception)
    {
      return true;
    }
  }

  /// <summary>
  /// Triangulates each face of a solid into the batch matching its material and returns the number
  /// of triangles added. The face's own material wins unless it is null or forceMaterial is set.
  /// Whether the face is curved is passed to GetBatch as its two-sided flag, which puts curved and
  /// flat faces into different batches. The face's IsTwoSided only decides whether AddMesh adds
  /// back faces. A face that fails is skipped without stopping the others.
  /// </summary>
  private int AddSolid(Document document, Autodesk.Revit.DB.Solid solid, long elementKey, Func<int> getElementIndex, List<MeshBatch> batches, Autodesk.Revit.DB.Transform transform, Category category, Material material, bool forceMaterial, MaterialScope scope, float tolerance)
  {
    int num = 0;
    try
    {
      if (this.IsGraphicsStyleHidden(document, solid))
      {
        return 0;
      }
      foreach (Face face in solid.Faces)
      {
        try
        {
          Material faceMaterial = MaterialResolver.GetFaceMaterial(document, face);
          Material material2 = (faceMaterial == null || forceMaterial) ? material : faceMaterial;
          bool flag = this.IsCurvedFace(face);
          Mesh mesh = face.Triangulate(tolerance);
          if (mesh != (Autodesk.Revit.DB.GeometryObject)null)
          {
            MeshBatch batch = GeometryExporter.GetBatch(batches, material2, scope, flag);
            num += this.AddMesh(mesh, getElementIndex, batch.Vertices, batch.TriangleIndices, batch.FaceElementIds, transform, face.IsTwoSided);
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
    // The reporter records the solid only when it produced triangles.
    if (num > 0)
    {
      this.Reporter?.Record(elementKey, solid, transform);
    }
    return num;
  }

  /// <summary>
  /// Walks a geometry element recursively, adding solids and meshes to batches, and returns the
  /// number of triangles added. The inherited material is the geometry's own material element, else
  /// defaultMaterial, else the category material. For each object, a mesh's material is used first,
  /// then its graphics style category material, then the inherited one; the category is passed down
  /// the same way. Hidden and invisible objects are skipped.
  /// </summary>
  private int AddGeometry(Document document, GeometryElement geometry, long elementKey, Func<int> getElementIndex, List<MeshBatch> batches, Autodesk.Revit.DB.Transform transform, Category category, Material defaultMaterial, bool forceMaterial, MaterialScope scope, List<MeshChunk> chunks, int depth)
  {
    if (geometry == (Autodesk.Revit.DB.GeometryObject)null)
    {
      return 0;
    }
    int num = 0;
    Material material = geometry.MaterialElement;
    if (material == null)
    {
      material = defaultMaterial;
    }
    if (material == null && category != null)
    {
      material = category.Material;
    }
    foreach (GeometryObject geometryObject in geometry)
    {
      if (this.IsGraphicsStyleHidden(document, geometryObject))
      {
        continue;
      }
      GraphicsStyle graphicsStyle = document.GetElement(geometryObject.GraphicsStyleId) as GraphicsStyle;
      Material material2 = null;
      Category category2 = null;
      Mesh mesh = geometryObject as Mesh;
      if (mesh != (Autodesk.Revit.DB.GeometryObject)null)
      {
        material2 = MaterialResolver.GetMeshMaterial(document, mesh);
      }
      if (material2 == null && graphicsStyle?.GraphicsStyleCategory != null)
      {
        category2 = graphicsStyle.GraphicsStyleCategory;
        if (category2.Material != null)
        {
          material2 = category2.Material;
        }
      }
      if (material2 == null)
      {
        material2 = material;
      }
      if (category2 == null)
      {
        category2 = category;
      }
      if (geometryObject.Visibility == Visibility.Visible)
      {
        if (geometryObject is GeometryInstance geometryInstance)
        {
          // When the transform scale is under 20, instance geometry is fetched with its basis
          // shrunk by 0.04 and the instance transform grown by 25. These multiply to 1, so
          // placement is unchanged.
          Autodesk.Revit.DB.Transform identity = Autodesk.Revit.DB.Transform.Identity;
          Autodesk.Revit.DB.Transform instanceTransform = transform;
          if (transform.Scale < 20.0)
          {
            identity = identity.ScaleBasis(0.04);
            instanceTransform = instanceTransform.ScaleBasis(25.0);
          }
          GeometryElement geometryElement = null;
          try
          {
            geometryElement = geometryInstance.GetInstanceGeometry(identity);
            if (geometryElement != (Autodesk.Revit.DB.GeometryObject)null)
            {
              // The scaled result is checked against an unscaled copy. With an unscaled diagonal
              // of 10 and a scaled one of 0.4, 0.4 × 10 = 4 is not above 10, so the scaled
              // geometry stays. If the scaled call returns diagonal 10, then 100 > 10, so the
              // unscaled geometry is used and 0.04 undoes the factor 25. Diagonals at or below
              // 0.03, or at or above 10,000,000, skip this check.
              BoundingBoxXYZ boundingBox = geometryElement.GetBoundingBox();
              double length = (boundingBox.Max - boundingBox.Min).GetLength();
              if (length > 0.03 && length < 10000000.0)
              {
                GeometryElement instanceGeometry = geometryInstance.GetInstanceGeometry(Autodesk.Revit.DB.Transform.Identity);
                if (instanceGeometry != (Autodesk.Revit.DB.GeometryObject)null)
                {
                  BoundingBoxXYZ boundingBox2 = instanceGeometry.GetBoundingBox();
                  double length2 = (boundingBox2.Max - boundingBox2.Min).GetLength();
                  if (transform.Scale < 20.0 && length * 10.0 > length2)
                  {
                    geometryElement = instanceGeometry;
                    instanceTransform = instanceTransform.ScaleBasis(0.04);
                  }
                }
              }
            }
            // For an instance under a scale-1 transform, the nested transform has scale 25, so
            // that instance's own instances are fetched without the extra factor.
            int num2 = this.AddGeometry(document, geometryElement, elementKey, getElementIndex, batches, instanceTransform, category2, material2, forceMaterial, scope, chunks, depth + 1);
            num += num2;
          }
          catch (Autodesk.Revit.Exceptions.InternalException)
          {
            continue;
          }
          catch (Exception)
          {
            Logger.Error(string.Format(StringResolver.ResolveString(-1736923035), elementKey), null);
            throw;
          }
        }
        else if (geometryObject is Autodesk.Revit.DB.Solid)
        {
          // Larger transform scales triangulate with the coarser tolerance 0.4; others use 0.3.
          float tolerance = (transform.Scale > 10.0) ? 0.4f : 0.3f;
          int num3 = this.AddSolid(document, geometryObject as Autodesk.Revit.DB.Solid, elementKey, getElementIndex, batches, transform, category2, material2, forceMaterial, scope, tolerance);
          num += num3;
        }
        else if (geometryObject is Mesh)
        {
          // Meshes go straight into a batch, and the reporter's entry for this element is
          // invalidated rather than recorded.
          this.Reporter?.Invalidate(elementKey);
          if (material2 == null)
          {
            // If no material was found, a non-public instance property named by a resolved string
            // is read by reflection. A failure leaves the material null, and the mesh goes to the
            // batch for no material.
            try
            {
              PropertyInfo property = geometryObject.GetType().GetProperty(StringResolver.ResolveString(-1736927354), BindingFlags.Instance | BindingFlags.NonPublic);
              if (property != null)
              {
                material2 = (property.GetValue(geometryObject, null) as Material);
              }
            }
            catch (Exception)
            {
            }
          }
          MeshBatch batch = GeometryExporter.GetBatch(batches, material2, scope, false);
          // Meshes are always requested two-sided here, still subject to the setting in AddMesh,
          // while the batch itself is marked one-sided.
          int num4 = this.AddMesh(geometryObject as Mesh, getElementIndex, batch.Vertices, batch.TriangleIndices, batch.FaceElementIds, transform, true);
          num += num4;
        }
        else if (!(geometryObject is Curve))
        {
          this.Reporter?.Invalidate(elementKey);
        }
      }
    }
    return num;
  }

  /// <summary>
  /// Writes one child of parent per element. It holds a location attribute in meters for
  /// point-located elements, one child per parameter with its name, its string value (empty when
  /// AsString returns null) and its formatted value string, and a fixed marker attribute.
  /// </summary>
  private void AddElementInfo(XElement parent, Element element)
  {
    XElement xelement = new XElement(StringResolver.ResolveString(-1736927260));
    parent.Add(xelement);
    LocationPoint locationPoint = element.Location as LocationPoint;
    if (locationPoint != null)
    {
      xelement.SetAttributeValue(StringResolver.ResolveString(-1736920001), UnitConverter.FormatXYZInMeters(locationPoint.Point));
    }
    foreach (Parameter parameter in element.Parameters)
    {
      string value = parameter.AsString() != null ? parameter.AsString() : string.Empty;
      string valueString = parameter.AsValueString();
      string name = parameter.Definition.Name;
      XElement xelement2 = new XElement(StringResolver.ResolveString(-1736854517));
      xelement2.SetAttributeValue(StringResolver.ResolveString(-1736854186), name);
      xelement2.SetAttributeValue(StringResolver.ResolveString(-1736854502), value);
      xelement2.SetAttributeValue(StringResolver.ResolveString(-1736927240), valueString);
      xelement.Add(xelement2);
    }
    xelement.SetAttributeValue(StringResolver.ResolveString(-1736847386), StringResolver.ResolveString(-1736927292));
  }

  /// <summary>
  /// Returns the first batch with the same color key and two-sided flag, plus, for a non-null
  /// material, the same shininess and smoothness; a null material matches on key and flag alone. A
  /// batch stops taking data at 25,000,000 indices or 12,500,000 vertices, so a full batch is
  /// passed over and a new one with the same key is appended. New batches take name, shininess and
  /// smoothness from the material when there is one.
  /// </summary>
  private static MeshBatch GetBatch(List<MeshBatch> batches, Material material, MaterialScope scope, bool isTwoSided)
  {
    MaterialKey key = MaterialResolver.GetMaterialColor(material, scope);

    foreach (MeshBatch batch in batches)
    {
      if (key == batch.Key && (material == null || (material.Shininess == batch.Shininess && material.Smoothness == batch.Smoothness)) && isTwoSided == batch.IsTwoSided && batch.TriangleIndices.Count < 25000000 && batch.Vertices.Count < 12500000)
      {
        return batch;
      }
    }
    MeshBatch batch2 = new MeshBatch
    {
      Key = key,
      IsTwoSided = isTwoSided
    };
    if (material != null)
    {
      batch2.Smoothness = material.Smoothness;
      batch2.Shininess = material.Shininess;
      batch2.MaterialName = material.Name;
    }
    batches.Add(batch2);
    return batch2;
  }

  /// <summary>
  /// Returns the first chunk under 12,500,000 vertices, or appends a new chunk to the list and
  /// returns that.
  /// </summary>
  private static MeshChunk GetChunk(List<MeshChunk> chunks)
  {
    foreach (MeshChunk chunk in chunks)
    {
      if (chunk.Vertices.Count < 12500000)
      {
        return chunk;
      }
    }
    MeshChunk chunk2 = new MeshChunk();
    chunks.Add(chunk2);
    return chunk2;
  }

  /// <summary>
  /// Writes a chunk's element, its list of per-material colors, optional material indices and
  /// vertex floats in (Y, Z, X) order.
  /// </summary>
  private bool WriteChunk(MeshChunk chunk, XElement parent, BufferSet buffers)
  {
    XElement xelement = new XElement(StringResolver.ResolveString(-1736927272));
    parent.Add(xelement);
    xelement.SetAttributeValue(StringResolver.ResolveString(-1736851858), chunk.Name);
    XElement xelement2 = new XElement(StringResolver.ResolveString(-1736927444));
    xelement.Add(xelement2);
    XElement xelement3 = new XElement(StringResolver.ResolveString(-1736927425));
    xelement2.Add(xelement3);
    List<int> list = chunk.MaterialKeys.Select(key =>
    {
      // Each key is packed as the bytes red, green, blue, transparency and read back as one int in
      // the machine's byte order. On little-endian hardware, red 255 with every other field zero
      // gives 255.
      byte[] bytes = new byte[4];
      bytes[0] = (byte)key.Red;
      bytes[1] = (byte)key.Green;
      bytes[2] = (byte)key.Blue;
      bytes[3] = (byte)key.Transparency;
      return BitConverter.ToInt32(bytes, 0);
    }).ToList<int>();
    GeometryExporter.WriteIndices(xelement3, buffers, false, list, false, true);
    if (this.ElementIndexes != null)
    {
      XElement xelement4 = new XElement(StringResolver.ResolveString(-1736927476));
      xelement2.Add(xelement4);
      GeometryExporter.WriteIndices(xelement4, buffers, false, chunk.MaterialIndices, false, false);
    }
    XElement xelement5 = new XElement(StringResolver.ResolveString(-1736927486));
    xelement2.Add(xelement5);
    // Twelve bytes per vertex, for three floats. The reference records the buffer offset before
    // the floats are appended, so ReserveBytes, WriteBufferReference and the writes must stay in
    // this order.
    int num = buffers.ReserveBytes(chunk.Vertices.Count * 12, BufferKind.Float);
    GeometryExporter.WriteBufferReference(xelement5, buffers, chunk.Vertices.Count, StringResolver.ResolveString(-1736927380), num);
    foreach (XYZ xyz in chunk.Vertices)
    {
      buffers.GetBuffer2(num).Writer.Write((float)xyz.Y);
      buffers.GetBuffer2(num).Writer.Write((float)xyz.Z);
      buffers.GetBuffer2(num).Writer.Write((float)xyz.X);
    }
    return true;
  }

  /// <summary>
  /// Adds a batch element with its material, if any, then its vertex stream, index stream and
  /// optional element-index stream. Returns true in every path.
  /// </summary>
  private bool WriteBatch(MeshBatch batch, XElement parent, BufferSet buffers)
  {
    XElement xelement = new XElement(StringResolver.ResolveString(-1736927272));
    parent.Add(xelement);
    xelement.SetAttributeValue(StringResolver.ResolveString(-1736851858), batch.Id);
    if (batch.Key != MaterialKey.Unset)
    {
      XElement xelement2 = new XElement(StringResolver.ResolveString(-1736923126));
      xelement.Add(xelement2);
      // Falls back to the key's text when the batch has no named material.
      string value = batch.MaterialName ?? batch.Key.ToString();
      xelement2.SetAttributeValue(StringResolver.ResolveString(-1736851858), value);
      XElement xelement3 = new XElement(StringResolver.ResolveString(-1736927385));
      xelement2.Add(xelement3);
      int shininess = batch.Shininess;
      int smoothness = batch.Smoothness;
      // Diffuse is 80% and ambient 30% of each channel, using integer division. Red 255 gives 255
      // × 8 / 10 = 204 and 255 × 3 / 10 = 76, matching the defaults used if the calculation fails.
      int num = 204;
      int num2 = 204;
      int value2 = 204;
      string text = null;
      try
      {
        num = batch.Key.Red * 8 / 10;
        num2 = batch.Key.Green * 8 / 10;
        value2 = batch.Key.Blue * 8 / 10;
      }
      catch (Exception ex)
      {
        text = ex.Message;
      }
      int num3 = 76;
      int num4 = 76;
      int num5 = 76;
      try
      {
        num3 = batch.Key.Red * 3 / 10;
        num4 = batch.Key.Green * 3 / 10;
        num5 = batch.Key.Blue * 3 / 10;
      }
      catch (Exception ex2)
      {
        text = ex2.Message;
      }
      // A failure adds one warning per material name; the name is then remembered, so later
      // batches with that name add nothing.
      if (text != null)
      {
        if (!this.GetReportedMaterials().Contains(value))
        {
          this.SetWarningText(this.GetWarningText() + string.Format(StringResolver.ResolveString(-1736927412), value, text));
        }
        this.GetReportedMaterials().Add(value);
      }
      xelement3.SetAttributeValue(StringResolver.ResolveString(-1736927600), string.Concat(new string[]
      {
          num3.ToString(),
          StringResolver.ResolveString(-1736853839),
          num4.ToString(),
          StringResolver.ResolveString(-1736853839),
          num5.ToString()
      }));
      xelement3.SetAttributeValue(StringResolver.ResolveString(-1736927514), string.Concat(new string[]
      {
          num.ToString(),
          StringResolver.ResolveString(-1736853839),
          num2.ToString(),
          StringResolver.ResolveString(-1736853839),
          value2.ToString()
      }));
      xelement3.SetAttributeValue(StringResolver.ResolveString(-1736927500), string.Concat(new string[]
      {
          shininess.ToString(),
          StringResolver.ResolveString(-1736853839),
          shininess.ToString(),
          StringResolver.ResolveString(-1736853839),
          shininess.ToString()
      }));
      xelement3.SetAttributeValue(StringResolver.ResolveString(-1736927541), smoothness);
      // Transparency is scaled by 0.01, so 50 becomes 0.5, and formatted with the shared
      // fixed-culture format.
      xelement3.SetAttributeValue(StringResolver.ResolveString(-1736927521), (batch.Key.Transparency * 0.01f).ToString(GeometryExporter.NumberFormat));
      xelement3.SetAttributeValue(StringResolver.ResolveString(-1736927702), (batch.Key.Transparency > 0).ToString());
    }
    XElement xelement4 = new XElement(StringResolver.ResolveString(-1736851146));
    if (batch.IsTwoSided)
    {
      xelement4.SetAttributeValue(StringResolver.ResolveString(-1736927689), StringResolver.ResolveString(-1736927743));
    }
    xelement.Add(xelement4);
    XElement xelement5 = new XElement(StringResolver.ResolveString(-1736927486));
    xelement4.Add(xelement5);
    int num6 = buffers.ReserveBytes(batch.Vertices.Count * 12, BufferKind.Float);
    GeometryExporter.WriteBufferReference(xelement5, buffers, batch.Vertices.Count, StringResolver.ResolveString(-1736927380), num6);
    // Vertices are written as (Y, Z, X) floats, with Z negated when mirroring.
    if (!this.mirrorZ)
    {
      foreach (XYZ xyz in batch.Vertices)
      {
        buffers.GetBuffer2(num6).Writer.Write((float)xyz.Y);
        buffers.GetBuffer2(num6).Writer.Write((float)xyz.Z);
        buffers.GetBuffer2(num6).Writer.Write((float)xyz.X);
      }
    }
    else
    {
      foreach (XYZ xyz2 in batch.Vertices)
      {
        buffers.GetBuffer2(num6).Writer.Write((float)xyz2.Y);
        buffers.GetBuffer2(num6).Writer.Write(-(float)xyz2.Z);
        buffers.GetBuffer2(num6).Writer.Write((float)xyz2.X);
      }
      int num8;
      int num9;
      // Negating one axis mirrors the mesh and flips the facing of every triangle, so the second
      // and third index of each triangle are swapped to restore it: (0, 1, 2) becomes (0, 2, 1).
      // This changes the batch's own index list, so each batch must be written only once.
      for (int i = 0; i < batch.TriangleIndices.Count - 2; i += 3)
      {
        num8 = batch.TriangleIndices[i + 1];
        num9 = batch.TriangleIndices[i + 2];
        batch.TriangleIndices[i + 2] = num8;
        batch.TriangleIndices[i + 1] = num9;
      }
    }
    XElement xelement6 = new XElement(StringResolver.ResolveString(-1736927718));
    xelement4.Add(xelement6);
    // Indices are written as 16-bit values only when every vertex index fits below 32768, the
    // signed short limit; otherwise they are written as 32-bit values.
    GeometryExporter.WriteIndices(xelement6, buffers, batch.Vertices.Count < 32768, batch.TriangleIndices, false, false);
    if (this.ElementIndexes != null)
    {
      XElement xelement7 = new XElement(StringResolver.ResolveString(-1736927648));
      xelement4.Add(xelement7);
      // Element ids use 16-bit values only when the list is not empty and its largest id is under
      // 32768.
      GeometryExporter.WriteIndices(xelement7, buffers, batch.FaceElementIds.Any<int>() && batch.FaceElementIds.Max() < 32768, batch.FaceElementIds, false, false);
    }
    return true;
  }

  /// <summary>
  /// Records on element where the data for bufferIndex starts, how many items follow and their
  /// format. The offset is the buffer's current position, so callers write the data right after
  /// this call. Buffer 0 is referenced by offset alone; other buffers by index, a separator and the
  /// offset.
  /// </summary>
  private static void WriteBufferReference(XElement element, BufferSet buffers, int count, string format, int bufferIndex)
  {
    GeometryBuffer buffer = buffers.GetBuffer2(bufferIndex);
    long num = buffer.GetPosition();
    // Past 700,000,000 bytes, the stream is grown in one step to 110% of the bytes about to be
    // needed, capped at 2,147,483,591 and never below its current capacity. Example: length
    // 800,000,000 with 10,000,000 items needs 920,000,000, so the capacity becomes 1,012,000,000.
    if (num > 700000000L)
    {
      MemoryStream memoryStream2 = buffer.Writer.BaseStream as MemoryStream;
      if (memoryStream2 != null && memoryStream2.Length + 12 * count > memoryStream2.Capacity)
      {
        int num2 = Math.Max(memoryStream2.Capacity, (int)Math.Min(2147483591L, (memoryStream2.Length + 12 * count) * 11L / 10L));
        memoryStream2.Capacity = num2;
      }
    }
    if (bufferIndex > 0)
    {
      element.SetAttributeValue(StringResolver.ResolveString(-1736851595), string.Concat(new string[]
      {
          bufferIndex.ToString(),
          StringResolver.ResolveString(-1736869976),
          num.ToString()
      }));
    }
    else
    {
      element.SetAttributeValue(StringResolver.ResolveString(-1736851595), num.ToString());
    }
    element.SetAttributeValue(StringResolver.ResolveString(-1736927631), count.ToString());
    element.SetAttributeValue(StringResolver.ResolveString(-1736880311), format);
  }

  /// <summary>
  /// Builds the format name from a signedness part and a width part, reserves room, writes the
  /// reference and then the values. With skipFourth, every fourth value is dropped and the count is
  /// values.Count / 4 × 3, so eight values write six. Values are cast to the chosen width, so
  /// callers choose shorts only when the values fit.
  /// </summary>
  private static void WriteIndices(XElement element, BufferSet buffers, bool useShorts, List<int> values, bool skipFourth, bool unsigned)
  {
    string text = StringResolver.ResolveString(-1736847722) + (unsigned ? StringResolver.ResolveString(-1736847466) : StringResolver.ResolveString(-1736927673)) + (useShorts ? StringResolver.ResolveString(-1736927664) : StringResolver.ResolveString(-1736927649));
    int num = skipFourth ? (values.Count / 4 * 3) : values.Count;
    int num2 = buffers.ReserveBytes(num * (useShorts ? 2 : 4), useShorts ? BufferKind.Short : BufferKind.Int);
    GeometryExporter.WriteBufferReference(element, buffers, num, text, num2);
    for (int i = 0; i < values.Count; i++)
    {
      if (!skipFourth || (i & 3) != 3)
      {
        if (unsigned)
        {
          if (useShorts)
          {
            buffers.GetBuffer2(num2).Writer.Write((ushort)values[i]);
          }
          else
          {
            buffers.GetBuffer2(num2).Writer.Write((uint)values[i]);
          }
        }
        else if (useShorts)
        {
          buffers.GetBuffer2(num2).Writer.Write((short)values[i]);
        }
        else
        {
          buffers.GetBuffer2(num2).Writer.Write(values[i]);
        }
      }
    }
  }

  /// <summary>
  /// Adds one descriptor per buffer and delta-encodes short and int buffers in place, so each
  /// stored value becomes the difference from its predecessor. It runs after every offset has been
  /// recorded; it changes buffer contents but not their lengths.
  /// </summary>
  private static void WriteBufferList(XElement root, BufferSet buffers)
  {
    for (int i = 0; i < buffers.Buffers.Count; i++)
    {
      XElement xelement = new XElement(StringResolver.ResolveString(-1736927831));
      xelement.SetAttributeValue(StringResolver.ResolveString(-1736927810), StringResolver.ResolveString(-1736927823) + i.ToString(StringResolver.ResolveString(-1736927866)));
      buffers.GetBuffer2(i).Writer.Flush();

      if (buffers.GetBuffer2(i).Kind == BufferKind.Short || buffers.GetBuffer2(i).Kind == BufferKind.InterleavedShort)
      {
        // num is the number of shorts actually written, taken from the stream length.
        int num = buffers.GetBuffer2(i).GetLength2() / 2;
        ByteArrayView arrayView = new ByteArrayView
        {
          Bytes = ((MemoryStream)buffers.GetBuffer2(i).Writer.BaseStream).GetBuffer()
        };
        short[] sArr = arrayView.Shorts;

        if (buffers.GetBuffer2(i).Kind == BufferKind.InterleavedShort)
        {
          xelement.SetAttributeValue(StringResolver.ResolveString(-1736927841), StringResolver.ResolveString(-1736879013));
          short[] copy = new short[num];
          Buffer.BlockCopy(sArr, 0, copy, 0, num * 2);
          // Splits groups of four into four planes: with num 8, [a0,b0,c0,d0,a1,b1,c1,d1] becomes
          // [a0,a1,b0,b1,c0,c1,d0,d1].
          for (int j = 0; j < num; j += 4)
          {
            sArr[j / 4] = copy[j];
            sArr[j / 4 + num / 4] = copy[j + 1];
            sArr[j / 4 + num / 4 * 2] = copy[j + 2];
            sArr[j / 4 + num / 4 * 3] = copy[j + 3];
          }
        }

        xelement.SetAttributeValue(StringResolver.ResolveString(-1736927772), StringResolver.ResolveString(-1736879013));
        // Runs from the end so each subtraction still sees its predecessor's original value: [5,
        // 7, 12] becomes [5, 2, 5]. Index 0 is left as it is.
        for (int k = num - 1; k > 0; k--)
        {
          sArr[k] -= sArr[k - 1];
        }
      }
      else if (buffers.GetBuffer2(i).Kind == BufferKind.Int)
      {
        int num2 = buffers.GetBuffer2(i).GetLength2() / 4;
        ByteArrayView arrayView2 = new ByteArrayView();
        arrayView2.Bytes = ((MemoryStream)buffers.GetBuffer2(i).Writer.BaseStream).GetBuffer();
        int[] iArr = arrayView2.Ints;
        xelement.SetAttributeValue(StringResolver.ResolveString(-1736927750), StringResolver.ResolveString(-1736879013));
        // The same backward delta encoding, applied to 32-bit values.
        for (int l = num2 - 1; l > 0; l--)
        {
          iArr[l] -= iArr[l - 1];
        }
      }
      root.Add(xelement);
    }
  }

  /// <summary>
  /// Flushes every writer so its MemoryStream holds all written bytes, then packages the streams.
  /// </summary>
  private static void WritePackage(BufferSet buffers, MemoryStream xmlStream, string path)
  {
    foreach (GeometryBuffer buffer in buffers.Buffers)
    {
      buffer.Writer.Flush();
    }
    GeometryExporter.WritePackage(buffers.Buffers.Select(buffer => (MemoryStream)buffer.Writer.BaseStream).ToArray<MemoryStream>(), xmlStream, path);
  }

  /// <summary>
  /// Creates or overwrites the package at path, with one part for the XML and one part per buffer,
  /// named by index using the same number format as WriteBufferList. Each stream is rewound before
  /// copying. Any failure is wrapped in ExportPackageException with the stream lengths, logged and
  /// rethrown.
  /// </summary>
  private static void WritePackage(MemoryStream[] streams, MemoryStream xmlStream, string path)
  {
    xmlStream.Seek(0L, SeekOrigin.Begin);
    try
    {
      using (ZipPackage zipPackage = (ZipPackage)Package.Open(path, System.IO.FileMode.Create))
      {
        PackagePart packagePart = zipPackage.CreatePart(new Uri(StringResolver.ResolveString(-1736927800), UriKind.Relative), StringResolver.ResolveString(-1736927787), CompressionOption.Normal);

        MemoryStream source = xmlStream;
        Stream destination = null;
        if (packagePart != null)
        {
          destination = packagePart.GetStream();
        }
        StreamCopier.CopyStream(source, destination);

        for (int i = 0; i < streams.Length; i++)
        {
          streams[i].Seek(0L, SeekOrigin.Begin);
          PackagePart packagePart2 = zipPackage.CreatePart(new Uri(StringResolver.ResolveString(-1736927964) + i.ToString(StringResolver.ResolveString(-1736927866)), UriKind.Relative), StringResolver.ResolveString(-1736927942), CompressionOption.Normal);
          StreamCopier.CopyStream(streams[i], packagePart2?.GetStream());
        }
      }
    }
    catch (Exception ex)
    {
      ExportPackageException exception = new ExportPackageException(streams, xmlStream, StringResolver.ResolveString(-1736927972) + path + StringResolver.ResolveString(-1736859071), ex);
      Logger.Error(string.Format(StringResolver.ResolveString(-1736927884), exception), exception);
      throw exception;
    }
  }

  /// <summary>
  /// One binary output stream and its kind. Its position and length are returned as int.
  /// </summary>
  public sealed class GeometryBuffer
  {
    public BinaryWriter Writer;

    public BufferKind Kind;

    public int GetPosition()
    {
      return (int)this.Writer.BaseStream.Position;
    }

    public int GetLength2()
    {
      return (int)this.Writer.BaseStream.Length;
    }

    /// <summary>
    /// Closes and disposes the writer; BinaryWriter created over a stream this way also closes that
    /// stream.
    /// </summary>
    public void CloseWriter()
    {
      this.Writer.Close();
      this.Writer.Dispose();
    }
  }

  /// <summary>
  /// Equality uses Revit's IsAlmostEqualTo tolerance, while the hash combines the exact coordinates
  /// by XOR.
  /// </summary>
  public sealed class VertexComparer : EqualityComparer<XYZ>
  {
    public override int GetHashCode(XYZ point)
    {
      return point.X.GetHashCode() ^ point.Y.GetHashCode() ^ point.Z.GetHashCode();
    }

    public override bool Equals(XYZ first, XYZ second)
    {
      return first.IsAlmostEqualTo(second);
    }
  }

  /// <summary>
  /// An IExportContext that gathers polymesh output into material batches. Start seeds the
  /// transform stack with identity. Instance and link nodes push the composed transform and pop it
  /// when they end, and element nodes push the element id used to tag each facet. OnMaterial only
  /// records the material id; OnPolymesh switches batch when that id changes.
  /// </summary>
  private sealed class GeometryCollector : IExportContext
  {
    private MeshBatch currentBatch;

    private ElementId currentMaterialId;

    private Document document;

    /// <summary>
    /// Long form of the material id whose batch is current. It is compared on each polymesh, so the
    /// material lookup happens only when the id changes.
    /// </summary>
    private long currentMaterialKey;

    public List<MeshBatch> Batches = new List<MeshBatch>();

    private Stack<ElementId> elementStack = new Stack<ElementId>();

    private Stack<Autodesk.Revit.DB.Transform> transformStack = new Stack<Autodesk.Revit.DB.Transform>();

    public GeometryCollector(Document document) : base()
    {
      this.document = document;
    }

    private ElementId GetCurrentElementId()
    {
      if (this.elementStack.Count <= 0)
      {
        return ElementId.InvalidElementId;
      }
      return this.elementStack.Peek();
    }

    public void OnPolymesh(PolymeshTopology polymesh)
    {
      if (this.currentMaterialKey != ElementIdConverter.ToLong(this.currentMaterialId))
      {
        Material material = (Material)this.document.GetElement(this.currentMaterialId);
        this.currentBatch = GeometryExporter.GetBatch(this.Batches, material, null, false);
        this.currentMaterialKey = ElementIdConverter.ToLong(this.currentMaterialId);
      }
      if (this.currentBatch == null)
      {
        this.currentBatch = GeometryExporter.GetBatch(this.Batches, null, null, false);
      }
      // Facet indices are offset by the vertex count taken before this mesh's points are added, so
      // they point at the new points.
      int count = this.currentBatch.Vertices.Count;
      Autodesk.Revit.DB.Transform transform = this.transformStack.Peek();
      for (int i = 0; i < polymesh.NumberOfPoints; i++)
      {
        XYZ xyz = transform.OfPoint(polymesh.GetPoint(i));
        this.currentBatch.Vertices.Add(UnitConverter.FeetToMeters(xyz));
      }
      for (int j = 0; j < polymesh.NumberOfFacets; j++)
      {
        PolymeshFacet facet = polymesh.GetFacet(j);
        this.currentBatch.TriangleIndices.Add(facet.V1 + count);
        this.currentBatch.TriangleIndices.Add(facet.V2 + count);
        this.currentBatch.TriangleIndices.Add(facet.V3 + count);
        // The current element id from the element stack is stored per facet as an int; with an
        // empty stack, the invalid id is stored.
        this.currentBatch.FaceElementIds.Add((int)ElementIdConverter.ToLong(this.GetCurrentElementId()));
      }
    }

    public void OnMaterial(MaterialNode node)
    {
      this.currentMaterialId = node.MaterialId;
    }

    public bool Start()
    {
      this.transformStack.Clear();
      this.transformStack.Push(Autodesk.Revit.DB.Transform.Identity);
      this.elementStack.Clear();
      return true;
    }

    public void Finish()
    {
    }

    public bool IsCanceled()
    {
      return false;
    }

    public void OnRPC(RPCNode node)
    {
    }

    public RenderNodeAction OnViewBegin(ViewNode node)
    {
      // Sets the level of detail for this view node to 2 before traversal continues.
      node.LevelOfDetail = 2;
      return RenderNodeAction.Proceed;
    }

    public void OnViewEnd(ElementId elementId)
    {
    }

    public RenderNodeAction OnElementBegin(ElementId elementId)
    {
      this.elementStack.Push(elementId);
      return RenderNodeAction.Proceed;
    }

    public void OnElementEnd(ElementId elementId)
    {
      this.elementStack.Pop();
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
      this.transformStack.Push(this.transformStack.Peek().Multiply(node.GetTransform()));
      return RenderNodeAction.Proceed;
    }

    public void OnInstanceEnd(InstanceNode node)
    {
      this.transformStack.Pop();
    }

    public RenderNodeAction OnLinkBegin(LinkNode node)
    {
      this.transformStack.Push(this.transformStack.Peek().Multiply(node.GetTransform()));
      return RenderNodeAction.Proceed;
    }

    public void OnLinkEnd(LinkNode node)
    {
      this.transformStack.Pop();
    }

    public void OnLight(LightNode node)
    {
    }
  }

  /// <summary>
  /// Color and transparency of a batch, compared field by field. Unset, with every field -1, marks
  /// batches without a resolved color; WriteBatch then skips the material element and
  /// ExportElements skips area accounting.
  /// </summary>
  public struct MaterialKey
  {
    public int Red;

    public int Green;

    public int Blue;

    public int Transparency;

    public MaterialKey(int red, int green, int blue, int transparency)
    {
      this.Red = red;
      this.Green = green;
      this.Blue = blue;
      this.Transparency = transparency;
    }

    public static readonly MaterialKey Unset = new MaterialKey(-1, -1, -1, -1);

    public static bool operator ==(MaterialKey first, MaterialKey second)
    {
      return first.Red == second.Red && first.Green == second.Green && first.Blue == second.Blue && first.Transparency == second.Transparency;
    }

    public static bool operator !=(MaterialKey first, MaterialKey second)
    {
      return first.Red != second.Red || first.Green != second.Green || first.Blue != second.Blue || first.Transparency != second.Transparency;
    }

    public override string ToString()
    {
      return string.Format(StringResolver.ResolveString(-1736922671), new object[]
      {
          this.Red,
          this.Green,
          this.Blue,
          this.Transparency
      });
    }
  }

  /// <summary>
  /// Vertices with per-material color keys and indices, written by WriteChunk.
  /// </summary>
  private sealed class MeshChunk
  {
    public string Name = string.Empty;

    public List<MaterialKey> MaterialKeys = new List<MaterialKey>();

    public List<int> MaterialIndices = new List<int>();

    public List<XYZ> Vertices = new List<XYZ>();
  }

  /// <summary>
  /// Captures the lengths of every buffer stream and of the XML stream when packaging fails;
  /// ToString puts them before the base text.
  /// </summary>
  public sealed class ExportPackageException : Exception
  {
    private readonly long[] streamLengths;

    private readonly long mainStreamLength;

    public ExportPackageException(MemoryStream[] streams, MemoryStream mainStream)
    {
      this.streamLengths = streams.Select(stream => stream.Length).ToArray<long>();
      this.mainStreamLength = mainStream.Length;
    }

    public ExportPackageException(MemoryStream[] streams, MemoryStream mainStream, string message) : base(message)
    {
      this.streamLengths = streams.Select(stream => stream.Length).ToArray<long>();
      this.mainStreamLength = mainStream.Length;
    }

    public ExportPackageException(MemoryStream[] streams, MemoryStream mainStream, string message, Exception innerException) : base(message, innerException)
    {
      this.streamLengths = streams.Select(stream => stream.Length).ToArray<long>();
      this.mainStreamLength = mainStream.Length;
    }

    public override string ToString()
    {
      string format = StringResolver.ResolveString(-1736922823);
      string separator = StringResolver.ResolveString(-1736868622);
      string arg = string.Join<long>(separator, this.streamLengths);
      long arg2 = this.mainStreamLength;
      return string.Format(format, arg, arg2, base.ToString());
    }
  }

  /// <summary>
  /// Triangles that share one material key, shininess, smoothness and two-sided flag.
  /// TriangleIndices holds three entries per triangle, pointing into Vertices, and FaceElementIds
  /// holds one element index per triangle when element indexing is on.
  /// </summary>
  private sealed class MeshBatch
  {
    public string MaterialName;

    public int Shininess;

    public int Smoothness;

    public MaterialKey Key;

    public bool IsTwoSided;

    public string Id = string.Empty;

    public List<XYZ> Vertices = new List<XYZ>();

    public List<int> TriangleIndices = new List<int>();

    public List<int> FaceElementIds = new List<int>();
  }

  /// <summary>
  /// Owns the binary output buffers. With split, three buffers are created for short, int and
  /// interleaved-short data; otherwise a single buffer with the default kind. Dispose closes every
  /// writer and empties the list, so the set cannot be written afterwards.
  /// </summary>
  public sealed class BufferSet : IDisposable
  {
    public List<GeometryBuffer> Buffers = new List<GeometryBuffer>();

    public BufferSet(bool split)
    {
      if (split)
      {
        GeometryBuffer item = new GeometryBuffer
        {
          Kind = BufferKind.Short,
          Writer = new BinaryWriter(new MemoryStream())
        };
        this.Buffers.Add(item);
        this.Buffers.Add(new GeometryBuffer
        {
          Kind = BufferKind.Int,
          Writer = new BinaryWriter(new MemoryStream())
        });
        this.Buffers.Add(new GeometryBuffer
        {
          Kind = BufferKind.InterleavedShort,
          Writer = new BinaryWriter(new MemoryStream())
        });
        return;
      }
      this.Buffers.Add(new GeometryBuffer
      {
        Writer = new BinaryWriter(new MemoryStream())
      });
    }

    public GeometryBuffer GetBuffer2(int index)
    {
      return this.Buffers[index];
    }

    public void Dispose()
    {
      foreach (GeometryBuffer buffer in this.Buffers)
      {
        buffer.CloseWriter();
      }
      this.Buffers.Clear();
    }

    /// <summary>
    /// Prefers the last buffer of the requested kind, then the last float buffer, and otherwise the
    /// last buffer.
    /// </summary>
    public int FindBuffer(BufferKind kind)
    {
      for (int i = this.Buffers.Count - 1; i >= 0; i--)
      {
        if (this.Buffers[i].Kind == kind)
        {
          return i;
        }
      }
      for (int j = this.Buffers.Count - 1; j >= 0; j--)
      {
        if (this.Buffers[j].Kind == BufferKind.Float)
        {
          return j;
        }
      }
      return this.Buffers.Count - 1;
    }

    /// <summary>
    /// Returns the index of the buffer the caller must write byteCount bytes into; nothing is
    /// allocated. If the chosen buffer would pass 700,000,000 bytes, a new empty buffer of the same
    /// kind is appended and used instead. Example: a buffer at 699,990,000 bytes plus 12,000 goes
    /// to a new buffer.
    /// </summary>
    public int ReserveBytes(int byteCount, BufferKind kind)
    {
      int num = this.FindBuffer(kind);
      if (this.Buffers[num].GetLength2() + byteCount > 700000000)
      {
        List<GeometryBuffer> list = this.Buffers;
        GeometryBuffer buffer = new GeometryBuffer();
        buffer.Writer = new BinaryWriter(new MemoryStream());
        buffer.Kind = this.Buffers[num].Kind;
        list.Add(buffer);
        return this.Buffers.Count - 1;
      }
      return num;
    }
  }

  [StructLayout(LayoutKind.Explicit, Pack = 2)]
  private sealed class ByteArrayView
  {
    [FieldOffset(0)]
    public byte[] Bytes;

    [FieldOffset(0)]
    public short[] Shorts;

    [FieldOffset(0)]
    public int[] Ints;
  }

  /// <summary>
  /// Grid cell of a point in (Y, Z, X) order. The struct's field-wise equality lets the HashSet
  /// detect repeated cells.
  /// </summary>
  private struct QuantizedPoint
  {
    public int QuantizedY;

    public int QuantizedZ;

    public int QuantizedX;
  }
}
