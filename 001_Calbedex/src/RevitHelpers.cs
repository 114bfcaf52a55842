/*
 * Collects static Revit helpers that look up materials and colors for geometry, resolve how a view
 * overrides an element's appearance, and merge a material with a resolved color into a
 * SceneExporter.Appearance. ResolveViewOverride layers element, filter and category overrides
 * through ApplyOverrides and IsComplete, and ToRenderColor combines its result with a material,
 * using CombineTransparency when both carry transparency. The other methods are thin wrappers over
 * saving, mirroring, library paths and the Idling event.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI.Events;

internal sealed class RevitHelpers
{
    /// <summary>
    /// Black fallback used by ToRenderColor when neither the color nor the material supplies a
    /// valid RGB.
    /// </summary>
    private static readonly Color NullColor = new Color(0, 0, 0);

    public static IEnumerable<string> GetLibraryPaths(Document document)
    {
        // Only the keys of the application's library path map are returned, not the paths they map
        // to.
        ICollection<string> keys = document.Application.GetLibraryPaths().Keys;
        return keys;
    }

    public static void SaveCopy(Document document, string documentSavePath, bool overwrite)
    {
        // The overwrite argument decides whether an existing file may be overwritten.
        document.SaveAs(documentSavePath, new SaveAsOptions { OverwriteExistingFile = overwrite });
    }

    public static bool MirrorFamilyInstance(Document document, FamilyInstance elementInstance, Line symmetryLine)
    {
        // Mirrors across the vertical plane that holds the line.
        ElementTransformUtils.MirrorElement(document, elementInstance.Id, Plane.CreateByNormalAndOrigin(symmetryLine.Direction.CrossProduct(new XYZ(0, 0, 1)), symmetryLine.Origin));
        // True is returned whenever MirrorElement returns; a failure inside it surfaces as an
        // exception instead.
        return true;
    }

    public static Material GetFaceMaterial(Document document, Face face)
    {
        // The as cast yields null when the id does not resolve to a Material.
        return document.GetElement(face.MaterialElementId) as Material;
    }

    public static Material GetMeshMaterial(Document document, Mesh mesh)
    {
        return document.GetElement(mesh.MaterialElementId) as Material;
    }

    public static Material GetGeometryMaterial(Document document, GeometryObject element)
    {
        // The material comes from the category of the object's graphics style; a missing style,
        // category or material each gives null.
        if (document.GetElement(element.GraphicsStyleId) is GraphicsStyle graphicsStyle2 && graphicsStyle2 != null)
        {
            Category graphicsStyleCategory;
            if ((graphicsStyleCategory = graphicsStyle2.GraphicsStyleCategory) == null)
            {
                return null;
            }

            Material material = graphicsStyleCategory.Material;
            if (material == null)
            {
                return null;
            }

            return graphicsStyleCategory.Material;
        }

        return null;
    }

    public static void RequestRaiseWithoutDelay(IdlingEventArgs args)
    {
        // Asks Revit to raise the next Idling event without its usual delay.
        args.SetRaiseWithoutDelay();
    }

    public static PaletteColor ResolveViewOverride(Document document, View view, List<ParameterFilterElement> filters, Element element)
    {
        // Precedence is element override first, then each filter in list order, then category
        // override; the walk stops as soon as IsComplete accepts the color, so an earlier layer's
        // color wins.
        try
        {
            PaletteColor color = null;
            OverrideGraphicSettings overrides = view.GetElementOverrides(element.Id);
            color = ApplyOverrides(document, overrides, color);
            if (IsComplete(color))
            {
                return color;
            }

            foreach (ParameterFilterElement filter in filters)
            {
                if (IsComplete(color))
                {
                    return color;
                }

                // Filters whose categories exclude the element's category are skipped entirely.
                if (!filter.GetCategories().Contains(element.Category.Id))
                {
                    continue;
                }

                overrides = view.GetFilterOverrides(filter.Id);
                // A filter with rules applies its overrides once for each rule the element passes,
                // while a filter without rules applies them unconditionally.
                if (filter.GetRules().Count > 0)
                {
                    foreach (FilterRule rule in filter.GetRules())
                    {
                        if (!rule.ElementPasses(element))
                        {
                            continue;
                        }

                        if (IsComplete(color))
                        {
                            return color;
                        }

                        color = ApplyOverrides(document, overrides, color);
                    }
                }
                else
                {
                    color = ApplyOverrides(document, overrides, color);
                }
            }

            if (IsComplete(color))
            {
                return color;
            }

            overrides = view.GetCategoryOverrides(element.Category.Id);
            color = ApplyOverrides(document, overrides, color);
            return color;
        }
        catch (Exception)
        {
            return null;
        }
    }

    public static PaletteColor GetMepSystemColor(Document document, MEPSystem system)
    {
        if (system == null)
        {
            return null;
        }

        // The result is the line color of the system's type; a null system or a type id that does
        // not resolve to an MEPSystemType gives null.
        MEPSystemType systemType = document.GetElement(system.GetTypeId()) as MEPSystemType;
        if (systemType == null)
        {
            return null;
        }

        PaletteColor color = new PaletteColor();
        color.SetColor(systemType.LineColor);
        return color;
    }

    public static PaletteColor GetModelLineColor(Document document, View view, ModelLine modelLine)
    {
        // Order is element override, then category override, then the category's own line color;
        // each must be non-null and valid to be used.
        OverrideGraphicSettings elementOverrides = view.GetElementOverrides(modelLine.Id);
        if (elementOverrides.ProjectionLineColor != null && elementOverrides.ProjectionLineColor.IsValid)
        {
            PaletteColor elementColor = new PaletteColor();
            elementColor.SetColor(elementOverrides.ProjectionLineColor);
            return elementColor;
        }

        if (modelLine.Category != null)
        {
            OverrideGraphicSettings categoryOverrides = view.GetCategoryOverrides(modelLine.Category.Id);
            if (categoryOverrides.ProjectionLineColor != null && categoryOverrides.ProjectionLineColor.IsValid)
            {
                PaletteColor categoryColor = new PaletteColor();
                categoryColor.SetColor(categoryOverrides.ProjectionLineColor);
                return categoryColor;
            }
        }

        // A missing category or line color leaves isValid null, which is treated like an invalid
        // color.
        bool? isValid = modelLine.Category?.LineColor?.IsValid;
        if (!isValid.HasValue || !isValid.Value)
        {
            return null;
        }

        PaletteColor lineColor = new PaletteColor();
        lineColor.SetColor(modelLine.Category.LineColor);
        return lineColor;
    }

    private static bool HasVisibleFill(OverrideGraphicSettings overrides)
    {
        if (!overrides.IsValidObject || overrides.ProjectionFillColor == null)
        {
            return false;
        }

        return overrides.IsProjectionFillPatternVisible;
    }

    private static PaletteColor ApplyOverrides(Document document, OverrideGraphicSettings overrides, PaletteColor color)
    {
        // Null or invalid overrides return null instead of the color that was passed in.
        if (overrides?.IsValidObject != true)
        {
            return null;
        }

        if (HasVisibleFill(overrides))
        {
            FillPatternElement pattern = document.GetElement(overrides.ProjectionFillPatternId) as FillPatternElement;
            // Only a visible solid fill pattern contributes RGB, and only when the color has none
            // yet, so RGB from an earlier layer is kept.
            if (pattern != null && pattern.GetFillPattern().IsSolidFill)
            {
                if (color == null)
                {
                    color = new PaletteColor();
                    color.SetColor(overrides.ProjectionFillColor);
                }
                else if (color.GetColor() == null)
                {
                    color.SetColor(overrides.ProjectionFillColor);
                }
            }
        }

        // A positive transparency overwrites the index, so among applied layers the last one with
        // transparency wins; a color may be created that holds only transparency.
        if (overrides.Transparency > 0 && color != null)
        {
            color.SetIndex(overrides.Transparency);
        }
        else if (overrides.Transparency > 0)
        {
            color = new PaletteColor();
            color.SetIndex(overrides.Transparency);
        }

        return color;
    }

    private static bool IsComplete(PaletteColor color)
    {
        if (color == null)
        {
            return false;
        }

        return color.IsValid();
    }

    public static SceneExporter.Appearance ToRenderColor(Material material, PaletteColor color)
    {
        // Both inputs null means there is nothing to render, so Unset is returned.
        if (material == null && color == null)
        {
            return SceneExporter.Appearance.Unset;
        }

        int transparency;
        if (material != null && color != null)
        {
            // When both exist their transparencies are combined as stacked opacities; otherwise
            // the material's transparency is used if there is a material, else the color's index.
            transparency = CombineTransparency(material.Transparency, color.GetIndex());
        }
        else
        {
            transparency = material?.Transparency ?? color.GetIndex();
        }

        Color rgb = color?.GetColor();
        if (rgb == null)
        {
            // RGB comes from the resolved color first, then a valid material color, then black.
            rgb = material?.Color != null && material.Color.IsValid ? material.Color : NullColor;
        }

        if (rgb != null)
        {
            return new SceneExporter.Appearance(rgb.Red, rgb.Green, rgb.Blue, transparency);
        }

        return SceneExporter.Appearance.Unset;
    }

    private static int CombineTransparency(int first, int second)
    {
        // Values are percentages: 50 and 50 give opacities 0.5 × 0.5 = 0.25, so the result is 75;
        // 0 and 30 give 30.
        double firstOpacity = (100 - first) / 100d;
        double secondOpacity = (100 - second) / 100d;
        double combinedOpacity = firstOpacity * secondOpacity;
        return (int)Math.Round((1d - combinedOpacity) * 100d);
    }
}
