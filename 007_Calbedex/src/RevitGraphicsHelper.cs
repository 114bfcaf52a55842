using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// General utility functions
/// </summary>
internal sealed class RevitGraphicsHelper
{
    /// <summary>
    /// Fallback colour used by ComputeRenderColor when neither the overrides nor the material
    /// supply a valid colour.
    /// </summary>
    private static readonly Color _DEFAULTCOLOR = new Color(0, 0, 0);

    /// <summary>
    /// Gets the names of the library paths configured in the Revit application
    /// </summary>
    /// <param name="doc">Document whose application is queried</param>
    public static IEnumerable<string> GetLibraryPaths(Document doc)
    {
        return doc.Application.GetLibraryPaths().Keys;
    }
    
    /// <summary>
    /// Saves a Revit document to file
    /// </summary>
    /// <param name="document">Document to save</param>
    /// <param name="fileName">File name to save to</param>
    public static void SaveDocumentAs(Document document, string fileName, bool overwrite)
    {
        // The overwrite argument decides whether an existing file at fileName may be
        // overwritten.
        document.SaveAs(fileName, new SaveAsOptions {OverwriteExistingFile = overwrite});
    }

    /// <summary>
    /// Mirrors the instance about the vertical plane that holds the axis line. Always returns true;
    /// failures surface as exceptions from the API.
    /// </summary>
    public static bool MirrorFamilyInstance(Document doc, FamilyInstance familyInstance, Line mirOfAx)
    {
        ElementTransformUtils.MirrorElement(doc, familyInstance.Id,
            Plane.CreateByNormalAndOrigin(mirOfAx.Direction.CrossProduct(new XYZ(0, 0, 1)), mirOfAx.Origin));
        return true;
    }

    /// <summary>
    /// Gets material for a specified element and face
    /// </summary>
    /// <param name="document">Document element belongs to</param>
    /// <param name="face">Face to get material for</param>
    /// <returns>The material for specified face and element (null if none found)</returns>
    public static Material GetFaceMaterial(Document document, Face face)
    {
        var material = document.GetElement(face.MaterialElementId) as Material;
        return material;
    }

    /// <summary>
    /// Gets material for specified element and mesh
    /// </summary>
    /// <param name="document">Document element belongs to</param>
    /// <param name="mesh">Mesh to get material from</param>
    /// <returns>The material for specified mesh and element (null if none found)</returns>
    public static Material GetMeshMaterial(Document document, Mesh mesh)
    {
        var material = document.GetElement(mesh.MaterialElementId) as Material;
        return material;
    }

    /// <summary>
    /// Gets material for specified geometry object
    /// </summary>
    /// <param name="document">Document the geometry belongs to</param>
    /// <param name="geometry">Geometry object</param>
    /// <returns>Material assigned to geometry object (null if none found)</returns>
    public static Material GetGraphicsStyleMaterial(Document document, GeometryObject geometry)
    {
        // Null when the geometry has no graphics style or the id resolves to another element type;
        // the null-conditional chain then yields a null material.
        var style = document.GetElement(geometry.GraphicsStyleId) as GraphicsStyle;
        var category = style?.GraphicsStyleCategory;

        return category?.Material;
    }
    
    /// <summary>
    /// Trigger for updates on every idle update time
    /// </summary>
    /// <param name="e">Event arguments from Revit</param>
    public static void RaiseWithoutDelay(IdlingEventArgs e)
    {
        // Asks Revit to raise the idling event again without waiting for user activity, so work
        // queued for idle time keeps running.
        e.SetRaiseWithoutDelay();
    }

    /// <summary>
    /// Resolves colour in priority order: element overrides, then each matching view filter, then
    /// category overrides. Any exception, for example an element with no category, yields null
    /// rather than propagating.
    /// </summary>
    public static ColorSwatch ResolveElementOverrides(Document doc, 
    View view,
    List<ParameterFilterElement> parentFilters,
    Element element)
    {
        try
        {
            ColorSwatch data = null;
            
            OverrideGraphicSettings overrides = view.GetElementOverrides(element.Id);
            // data is always null here, so this starts a fresh swatch from the element's own
            // overrides.
            ColorSwatch first = GetRenderingDataFromOverrides(doc, overrides, data);
            if (IsRenderingDataValid(first))
            {
                return first;
            }
            
            foreach (ParameterFilterElement filterElem in parentFilters)
            {
                // Stops at the first filter that produced a valid colour, so earlier filters in
                // the list win over later ones.
                if (IsRenderingDataValid(first))
                {
                    return first;
                }
                // Only filters covering the element's category are considered; GetFilterOverrides
                // is then read even if the rule does not pass.
                if (filterElem.GetCategories().Contains(element.Category.Id))
                {
                    overrides = view.GetFilterOverrides(filterElem.Id);
                    
                    var filter = filterElem.GetElementFilter();
                    if (filter != null)
                    {
                        if (filter.PassesFilter(element))
                        {
                            // Passing the current swatch keeps an already set colour and only
                            // fills it if still empty; note the helper returns null when overrides
                            // are invalid, which discards the swatch.
                            first = GetRenderingDataFromOverrides(doc, overrides, first);
                        }
                    }
                    else
                    {
                        // A filter with no element rules applies to every element of its
                        // categories.
                        first = GetRenderingDataFromOverrides(doc, overrides, first);
                    }
                }
            }
            if (IsRenderingDataValid(first))
            {
                return first;
            }
            
            overrides = view.GetCategoryOverrides(element.Category.Id);
            // Category overrides are the last resort; the result may still be null or carry
            // transparency only.
            var categoryColors = GetRenderingDataFromOverrides(doc, overrides, first);
            first = categoryColors;

            return first;
        }
        catch (Exception)
        {
            return null;
        }
    }

    public static ColorSwatch GetSystemColor(Document doc,
        MEPSystem mepSystem)
    {
        if (mepSystem == null)
        {
            return null;
        }
        
        // Every system type, mechanical or piping, carries a line colour.
        MEPSystemType systemType = doc.GetElement(mepSystem.GetTypeId()) as MEPSystemType;

        if (systemType == null)
        {
            return null;
        }

        var data = new ColorSwatch();
        
        data.SetColor(systemType.LineColor);

        return data;
    }

    /// <summary>
    /// Line colour precedence: element projection line override, then category projection override,
    /// then the category's own line colour. Returns null if none is valid.
    /// </summary>
    public static ColorSwatch GetModelLineOverride(Document doc, View view, ModelLine ml)
    {
        var drawLineOverrides = view.GetElementOverrides(ml.Id);
        if (drawLineOverrides.ProjectionLineColor != null)
        {
            if (drawLineOverrides.ProjectionLineColor != null && drawLineOverrides.ProjectionLineColor.IsValid)
            {
                var data = new ColorSwatch();
                data.SetColor(drawLineOverrides.ProjectionLineColor);
                return data;
            }
        }

        var detailCatOverrides = view.GetCategoryOverrides(ml.Category.Id);
        if (detailCatOverrides.ProjectionLineColor != null)
        {
            if (detailCatOverrides.ProjectionLineColor != null && detailCatOverrides.ProjectionLineColor.IsValid)
            {
                var data = new ColorSwatch();
                data.SetColor(detailCatOverrides.ProjectionLineColor);
                return data;
            }
        }

        if ((ml.Category?.LineColor?.IsValid == true))
        {
            var data = new ColorSwatch();
            data.SetColor(ml.Category.LineColor);
            
            return data;
        }

        return null;
    }

    /// <summary>
    /// Whether or not the element overrides include pattern overrides
    /// </summary>
    /// <param name="overrides">Graphic settings to evaluate</param>
    /// <returns>True if pattern overrides found, false otherwise</returns>
    private static bool OverridesIncludePattern(OverrideGraphicSettings overrides)
    {
        // A pattern override counts only when its colour is valid and the pattern is visible, for
        // either the foreground or background layer.
        return ((overrides.SurfaceForegroundPatternColor.IsValid && overrides.IsSurfaceForegroundPatternVisible && overrides.IsValidObject)
                || (overrides.SurfaceBackgroundPatternColor.IsValid && overrides.IsSurfaceBackgroundPatternVisible && overrides.IsValidObject));
    }

    /// <summary>
    /// Gets rendering data from a given overrides object, and appends to the given data. 
    /// </summary>
    /// <param name="document">Document the element belongs to</param>
    /// <param name="overrides">Overrides to evaluate</param>
    /// <param name="data">Rendering data object to append to, if already initialized</param>
    /// <returns>Rendering Data object (or null)</returns>
    private static ColorSwatch GetRenderingDataFromOverrides(Document document, OverrideGraphicSettings overrides, ColorSwatch data)
    {
        // Invalid or null overrides return null, dropping any incoming data rather than returning
        // it unchanged.
        if (overrides?.IsValidObject != true)
        {
            return null;
        }

        if (OverridesIncludePattern(overrides))
        {
            var surfaceFill = document.GetElement(overrides.SurfaceForegroundPatternId) as FillPatternElement;
            if (surfaceFill != null)
            {
                // Only solid fills contribute a colour; hatched patterns are skipped so a line
                // pattern colour is not taken for the surface colour.
                if (surfaceFill.GetFillPattern().IsSolidFill)
                {
                    if (data == null)
                    {
                       data = new ColorSwatch();
                       data.SetColor(overrides.SurfaceForegroundPatternColor);
                    }
                    else
                    {
                        // An existing colour is never replaced, so foreground beats background and
                        // earlier sources beat later ones.
                        if (data.GetColor() == null)
                        {
                            data.SetColor(overrides.SurfaceForegroundPatternColor);
                        }
                    }
                }
            }
            
            var backSurfaceFill = document.GetElement(overrides.SurfaceBackgroundPatternId) as FillPatternElement;
            if (backSurfaceFill != null && backSurfaceFill.GetFillPattern().IsSolidFill)
            {
                if (data == null)
                {
                    data = new ColorSwatch();
                    data.SetColor(overrides.SurfaceBackgroundPatternColor);
                }
                else
                {
                    if (data.GetColor() == null)
                    {
                        data.SetColor(overrides.SurfaceBackgroundPatternColor);
                    }
                }
            }
            
            // fall back to surface colors if relevant
            if (data == null  && overrides != null)
            {
                Color surfaceColor = null;
                if (overrides.SurfaceForegroundPatternColor.IsValid)
                {
                    surfaceColor = overrides.SurfaceForegroundPatternColor;
                }
                else if (overrides.SurfaceBackgroundPatternColor.IsValid)
                {
                    surfaceColor = overrides.SurfaceBackgroundPatternColor;
                }
                var surfaceData = new ColorSwatch();
                surfaceData.SetColor(surfaceColor);
                data = surfaceData;
            }
        }

        // Transparency above zero is recorded even without a colour, so a transparency-only
        // override still yields a swatch.
        if (overrides.Transparency > 0 && data != null)
        {
            data.SetSequence(overrides.Transparency);    
        }
        else if (overrides.Transparency > 0)
        {
            var data2 = new ColorSwatch();
            data2.SetSequence(overrides.Transparency);
            data = data2;
        }
        
        
        return data;
    }

    private static bool IsRenderingDataValid(ColorSwatch data)
    {
        if (data != null)
        {
            return data.HasValidColor();
        }
        return false;
    }
    
    /// <summary>
    /// Colour comes from the overrides first, then the material, then black. Transparency is the
    /// material's and override's combined when both exist.
    /// </summary>
    public static RevitGeometryExporter.MaterialKey ComputeRenderColor(Material material, ColorSwatch renderingData)
    {
        if (material == null && renderingData == null)
        {
            return RevitGeometryExporter.MaterialKey.NoMaterial;
        }
        
        Color finalColor = null;

        int transparency;

        if (material != null && renderingData != null)
        {
            transparency = CombineTransparency(material.Transparency, renderingData.GetSequence());
        }
        else if (material != null)
        {
            transparency = material.Transparency;
        }
        else
        {
            transparency = renderingData.GetSequence();
        }

        if (renderingData != null)
        {
            finalColor = renderingData.GetColor();
        }
        if (finalColor == null)
        {
            finalColor = material?.Color != null && material.Color.IsValid ? material.Color : _DEFAULTCOLOR;
        }
        
        if (finalColor != null)
        {
            return new RevitGeometryExporter.MaterialKey(finalColor.Red, finalColor.Green, finalColor.Blue, transparency);
        }

        return RevitGeometryExporter.MaterialKey.NoMaterial;
    }

    /// <summary>
    /// Treats each 0 to 100 transparency as a pass-through fraction and multiplies the opacities.
    /// Example: 50 and 50 give opacities 0.5 and 0.5, product 0.25, combined transparency 75.
    /// </summary>
    private static int CombineTransparency(int t1, int t2)
    {
        var o1 = (100 - t1) / 100d;
        var o2 = (100 - t2) / 100d;
        var f = o2 * o1;
        var t = (int)Math.Round((1-f) * 100);

        return t;
    }
}
