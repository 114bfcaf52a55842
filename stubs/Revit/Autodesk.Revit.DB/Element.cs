// Stand-in for Revit's API: only the members that the add-in calls.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
/// <summary>An element of a model: its id, category, name and parameters.</summary>
public class Element : IDisposable
{
    private readonly Dictionary<BuiltInParameter, Parameter> parameters = new Dictionary<BuiltInParameter, Parameter>();

    public Element(Document document, ElementId id)
    {
        Document = document;
        Id = id;
        UniqueId = Guid.NewGuid().ToString() + "-" + id.Value.ToString("x8");
    }

    public Document Document { get; }

    public ElementId Id { get; }

    public string UniqueId { get; }

    public Category Category { get; set; }

    public virtual string Name { get; set; }

    public ElementId CreatedPhaseId { get; } = ElementId.InvalidElementId;

    /// <summary>The stand-in's elements have no type.</summary>
    public ElementId GetTypeId() => ElementId.InvalidElementId;

    public bool IsHidden(View view) => false;

    /// <summary>A model element can be hidden in a view; a view itself cannot.</summary>
    public bool CanBeHidden(View view) => !(this is View);

    /// <summary>The element's geometry; null for an element that has none.</summary>
    public GeometryElement get_Geometry(Options options) => Geometry;

    internal GeometryElement Geometry { get; set; }

    public Location Location { get; }

    public DesignOption DesignOption { get; }

    /// <summary>The box around the element's geometry; null for an element without geometry.</summary>
    public BoundingBoxXYZ get_BoundingBox(View view) => Geometry?.GetBoundingBox();

    public ParameterSet Parameters => new ParameterSet(parameters.Values);

    /// <summary>The element's parameters by their names.</summary>
    public ParameterMap ParametersMap => new ParameterMap(parameters.Values);

    /// <summary>The element's built-in parameter, or null when the element has none of that kind.</summary>
    public Parameter get_Parameter(BuiltInParameter parameterId) => parameters.TryGetValue(parameterId, out Parameter parameter) ? parameter : null;

    internal void AddParameter(BuiltInParameter parameterId, StorageType storageType)
    {
        parameters[parameterId] = new Parameter(new InternalDefinition(parameterId.ToString(), new ForgeTypeId(), parameterId), storageType);
    }

    public void Dispose()
    {
    }
}
}
