/*
 * Static helpers over the Revit API: thin wrappers for library paths, save-as, mirroring, material
 * lookup and idling, plus the colour resolution used when styling exported geometry.
 * ResolveElementGraphics checks view overrides in the order element, then matching filters, then
 * category. It stops as soon as a ColorRecord holds a valid colour. ApplyOverrideColor merges one
 * OverrideGraphicSettings into the running record, and GetMaterialColor later combines that record
 * with a material into a RenderStyle.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI.Events;

internal sealed class GraphicsOverrideHelper
{
    /// <summary>
    /// Black is the last fallback in GetMaterialColor when neither the record nor a valid material
    /// colour supplies one.
    /// </summary>
    private static readonly Color DefaultColor = new Color(0, 0, 0);

    public static IEnumerable<string> GetLibraryPaths(Document document) => document.Application.GetLibraryPaths().Keys;

    public static void SaveDocumentAs(Document document, string path, bool overwrite) =>
        document.SaveAs(path, new SaveAsOptions { OverwriteExistingFile = overwrite });

    public static bool MirrorFamilyInstance(Document document, FamilyInstance instance, Line axis)
    {
        // The plane normal is the axis direction crossed with Z, so the plane is vertical and
        // contains the axis; for direction (1,0,0) the cross product is (0,-1,0), mirroring across
        // the line in plan view.
        ElementTransformUtils.MirrorElement(document, instance.Id, Plane.CreateByNormalAndOrigin(axis.Direction.CrossProduct(new XYZ(0, 0, 1)), axis.Origin));
        return true;
    }

    public static Material GetFaceMaterial(Document document, Face face) =>
        document.GetElement(face.MaterialElementId) as Material;

    public static Material GetMeshMaterial(Document document, Mesh mesh) =>
        document.GetElement(mesh.MaterialElementId) as Material;

    public static Material GetGeometryMaterial(Document document, GeometryObject geometry)
    {
        // The material comes from the category of the geometry's graphics style; null is returned
        // when the style, its category or that category's material is missing.
        var style = document.GetElement(geometry.GraphicsStyleId) as GraphicsStyle;
        var category = (style != null ? style.GraphicsStyleCategory : null);
        if (category != null)
        {
            var styleCategory = style.GraphicsStyleCategory;
            if (styleCategory.Material != null) return styleCategory.Material;
            return null;
        }

        return null;
    }

    public static void ApplyIdlingRaise(IdlingEventArgs args) => args.SetRaiseWithoutDelay();

    public static ColorRecord ResolveElementGraphics(Document document, View view, List<ParameterFilterElement> filters, Element element)
    {
        try
        {
            ColorRecord color = null;
            OverrideGraphicSettings settings;
            // Element overrides take precedence; filters and category overrides are consulted only
            // while no valid colour has been found, and a transparency-only record is passed along
            // to be completed.
            color = ApplyOverrideColor(document, view.GetElementOverrides(element.Id), color);
            if (IsResolved(color)) return color;
            foreach (var filter in filters)
            {
                if (IsResolved(color)) return color;
                // Only filters covering the element's category apply; a filter without an element
                // filter matches every element of those categories, and one with a filter matches
                // only if the element passes it.
                if (filter.GetCategories().Contains(element.Category.Id))
                {
                    settings = view.GetFilterOverrides(filter.Id);
                    var elementFilter = filter.GetElementFilter();
                    if (elementFilter != null && elementFilter.PassesFilter(element))
                        color = ApplyOverrideColor(document, settings, color);
                    if (elementFilter == null)
                        color = ApplyOverrideColor(document, settings, color);
                }
            }

            if (IsResolved(color)) return color;
            settings = view.GetCategoryOverrides(element.Category.Id);
            return ApplyOverrideColor(document, settings, color);
        }
        catch
        {
            // Any exception, such as a NullReferenceException from an element with no category,
            // makes the whole lookup return null rather than a partial colour.
            return null;
        }
    }

    public static ColorRecord GetSystemColor(Document document, MEPSystem system)
    {
        if (system == null) return null;
        // The colour is the system type's line colour; a null system or a type that is not an
        // MEPSystemType gives null.
        if (document.GetElement(system.GetTypeId()) is not MEPSystemType systemType) return null;
        ColorRecord color = new ColorRecord();
        color.SetColor(systemType.LineColor);
        return color;
    }

    public static ColorRecord GetLineColorOverride(Document document, View view, ModelLine line)
    {
        // Precedence is the element's projection line colour, then the category override, then the
        // category's own line colour, each used only when valid.
        var elementOverrides = view.GetElementOverrides(line.Id);
        if (elementOverrides.ProjectionLineColor != null && elementOverrides.ProjectionLineColor.IsValid)
        {
            ColorRecord elementColor = new ColorRecord();
            elementColor.SetColor(elementOverrides.ProjectionLineColor);
            return elementColor;
        }

        // Category overrides are looked up here with the line's category id.
        var categoryOverrides = view.GetCategoryOverrides(line.Category.Id);
        if (categoryOverrides.ProjectionLineColor != null && categoryOverrides.ProjectionLineColor.IsValid)
        {
            ColorRecord categoryColor = new ColorRecord();
            categoryColor.SetColor(categoryOverrides.ProjectionLineColor);
            return categoryColor;
        }

        if (line.Category?.LineColor?.IsValid != true) return null;
        ColorRecord lineColor = new ColorRecord();
        lineColor.SetColor(line.Category.LineColor);
        return lineColor;
    }

    private static bool HasVisibleSurfacePattern(OverrideGraphicSettings settings)
    {
        // True when either the foreground or the background pattern is visible with a valid colour
        // and the settings object itself is valid.
        return settings.SurfaceForegroundPatternColor.IsValid && settings.IsSurfaceForegroundPatternVisible && settings.IsValidObject ||
               settings.SurfaceBackgroundPatternColor.IsValid && settings.IsSurfaceBackgroundPatternVisible && settings.IsValidObject;
    }

    private static ColorRecord ApplyOverrideColor(Document document, OverrideGraphicSettings settings, ColorRecord color)
    {
        // Null or invalid settings return null, which discards any incoming record rather than
        // passing it through.
        if (settings?.IsValidObject != true) return null;
        // Only solid-fill patterns contribute a colour, and each fills only a record without one,
        // so a solid foreground wins over a solid background.
        if (HasVisibleSurfacePattern(settings))
        {
            var foregroundPattern = document.GetElement(settings.SurfaceForegroundPatternId) as FillPatternElement;
            if (foregroundPattern != null)
            {
                if (foregroundPattern.GetFillPattern().IsSolidFill)
                {
                    if (color == null)
                    {
                        var foregroundColor = new ColorRecord();
                        foregroundColor.SetColor(settings.SurfaceForegroundPatternColor);
                        color = foregroundColor;
                    }
                    else if (color.GetColor() == null)
                        color.SetColor(settings.SurfaceForegroundPatternColor);
                }
            }

            var backgroundPattern = document.GetElement(settings.SurfaceBackgroundPatternId) as FillPatternElement;
            if (backgroundPattern != null && backgroundPattern.GetFillPattern().IsSolidFill)
            {
                if (color == null)
                {
                    ColorRecord backgroundColor = new ColorRecord();
                    backgroundColor.SetColor(settings.SurfaceBackgroundPatternColor);
                    color = backgroundColor;
                }
                else if (color.GetColor() == null)
                    color.SetColor(settings.SurfaceBackgroundPatternColor);
            }

            // When no solid pattern produced a record, the visible pattern colour is used,
            // foreground first; HasVisibleSurfacePattern guarantees at least one of the two is
            // valid.
            if (color == null)
            {
                Color patternColor = null;
                if (settings.SurfaceForegroundPatternColor.IsValid)
                    patternColor = settings.SurfaceForegroundPatternColor;
                else if (settings.SurfaceBackgroundPatternColor.IsValid)
                    patternColor = settings.SurfaceBackgroundPatternColor;
                ColorRecord fallbackColor = new ColorRecord();
                fallbackColor.SetColor(patternColor);
                color = fallbackColor;
            }
        }

        // Positive transparency is stored on the existing record or on a new colourless one, which
        // IsResolved still treats as unresolved.
        if (settings.Transparency > 0 && color != null)
            color.SetTransparency(settings.Transparency);
        else if (settings.Transparency > 0)
        {
            ColorRecord transparentColor = new ColorRecord();
            transparentColor.SetTransparency(settings.Transparency);
            color = transparentColor;
        }

        return color;
    }

    /// <summary>
    /// A record carrying only transparency does not count, so lookup continues to lower-precedence
    /// overrides.
    /// </summary>
    private static bool IsResolved(ColorRecord color)
    {
        return color != null && color.HasValidColor();
    }

    public static GeometryExporter.RenderStyle GetMaterialColor(Material material, ColorRecord record)
    {
        if (material == null && record == null) return GeometryExporter.RenderStyle.Unstyled;
        int transparency;
        // Transparency is combined when both sources exist, otherwise taken from whichever is
        // present; if material is null, record cannot be null here because of the check above.
        if (material != null && record != null)
            transparency = CombineTransparency(material.Transparency, record.GetTransparency());
        else
            transparency = material?.Transparency ?? record.GetTransparency();
        var color = record?.GetColor();
        // Colour precedence is the record's colour, then a valid material colour, then black.
        color ??= material?.Color is { IsValid: true } ? material.Color : DefaultColor;
        Color resolved = color;
        if (resolved != null) return new GeometryExporter.RenderStyle(resolved.Red, resolved.Green, resolved.Blue, transparency);
        return GeometryExporter.RenderStyle.Unstyled;
    }

    private static int CombineTransparency(int first, int second)
    {
        // Opacities multiply like stacked layers: transparencies 50 and 20 give opacities 0.5 and
        // 0.8, product 0.4, so 60 is returned.
        double firstOpacity = (100 - first) / 100.0;
        double secondOpacity = (100 - second) / 100.0;
        var opacity = firstOpacity * secondOpacity;
        var combined = 1.0 - opacity;
        return (int)System.Math.Round(combined * 100.0);
    }
}
