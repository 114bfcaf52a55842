// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
public class View : Element
{
    private readonly HashSet<ElementId> hiddenCategories = new HashSet<ElementId>();
    private readonly HashSet<ElementId> temporarilyHidden = new HashSet<ElementId>();

    public View(Document document, ElementId id, string name, ViewType viewType)
        : base(document, id)
    {
        Name = name;
        ViewType = viewType;
        Category = new Category(new ElementId(BuiltInCategory.OST_Views), "Views");
    }

    public ViewType ViewType { get; }

    /// <summary>The view's type and name, as shown in the title bar.</summary>
    public string Title => ViewType + ": " + Name;

    public ViewDetailLevel DetailLevel { get; set; } = ViewDetailLevel.Coarse;

    public bool IsTemplate { get; set; }

    public bool CanBePrinted { get; } = true;

    public DisplayStyle DisplayStyle { get; }

    public XYZ Origin { get; } = XYZ.Zero;

    /// <summary>The view's extent on paper (feet).</summary>
    public BoundingBoxUV Outline { get; } = new BoundingBoxUV();

    /// <summary>The level of a plan view; null for other views.</summary>
    public Level GenLevel { get; set; }

    public XYZ RightDirection { get; } = new XYZ(1, 0, 0);

    public XYZ UpDirection { get; } = new XYZ(0, 0, 1);

    public XYZ ViewDirection { get; set; } = new XYZ(0, -1, 0);

    public int Scale { get; set; } = 100;

    public bool AreImportCategoriesHidden { get; set; }

    public bool AreAnalyticalModelCategoriesHidden { get; set; }

    public bool AreAnnotationCategoriesHidden { get; set; }

    public bool IsElementVisibleInTemporaryViewMode(TemporaryViewMode mode, ElementId id) => mode != TemporaryViewMode.TemporaryHideIsolate || !temporarilyHidden.Contains(id);

    public void HideElementsTemporary(ICollection<ElementId> elementIds)
    {
        temporarilyHidden.UnionWith(elementIds);
    }

    public void DisableTemporaryViewMode(TemporaryViewMode mode)
    {
        if (mode == TemporaryViewMode.TemporaryHideIsolate)
        {
            temporarilyHidden.Clear();
        }
    }

    public bool EnableTemporaryViewPropertiesMode(ElementId templateId) => true;

    /// <summary>The view's overrides of an element; the stand-in's views override nothing.</summary>
    public OverrideGraphicSettings GetElementOverrides(ElementId elementId) => new OverrideGraphicSettings();

    public OverrideGraphicSettings GetCategoryOverrides(ElementId categoryId) => new OverrideGraphicSettings();

    public OverrideGraphicSettings GetFilterOverrides(ElementId filterElementId) => new OverrideGraphicSettings();

    /// <summary>The view's filters in their order; the stand-in's views have none.</summary>
    public ICollection<ElementId> GetOrderedFilters() => new List<ElementId>();

    public bool GetCategoryHidden(ElementId categoryId) => hiddenCategories.Contains(categoryId);

    public void SetCategoryHidden(ElementId categoryId, bool hide)
    {
        if (hide)
        {
            hiddenCategories.Add(categoryId);
        }
        else
        {
            hiddenCategories.Remove(categoryId);
        }
    }
}
}
