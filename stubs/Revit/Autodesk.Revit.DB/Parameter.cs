// Stand-in for Revit's API: only the members that the add-in calls.
using System;
using System.Globalization;

namespace Autodesk.Revit.DB
{
/// <summary>A value of an element, stored as a string, an integer, a double or an element id.</summary>
public class Parameter : APIObject
{
    private object value;

    public Parameter(Definition definition, StorageType storageType, ForgeTypeId unitTypeId = null)
    {
        Definition = definition;
        StorageType = storageType;
        UnitTypeId = unitTypeId ?? new ForgeTypeId();
    }

    public Definition Definition { get; }

    /// <summary>A built-in parameter's id is its built-in value; a shared or project parameter has its own element.</summary>
    public ElementId Id => Definition is InternalDefinition builtIn ? new ElementId((long)builtIn.BuiltInParameter) : ElementId.InvalidElementId;

    public StorageType StorageType { get; }

    private ForgeTypeId UnitTypeId { get; }

    public bool HasValue => value != null;

    public ForgeTypeId GetUnitTypeId() => UnitTypeId;

    public double AsDouble() => value is double d ? d : 0d;

    public int AsInteger() => value is int i ? i : 0;

    public string AsString() => value as string;

    public ElementId AsElementId() => value as ElementId ?? ElementId.InvalidElementId;

    public string AsValueString() => value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);

    public string AsValueString(FormatOptions options) => StorageType == StorageType.Double && HasValue
        ? UnitFormatUtils.Format(new Units(UnitSystem.Metric), Definition.GetDataType(), AsDouble(), false, WithOptions(options))
        : AsValueString();

    public bool Set(int number) => Store(StorageType.Integer, number);

    public bool Set(ElementId id) => Store(StorageType.ElementId, id);

    private bool Store(StorageType type, object newValue)
    {
        if (IsReadOnly || (StorageType != type && !(StorageType == StorageType.Double && type == StorageType.Integer)))
        {
            return false;
        }
        value = StorageType == StorageType.Double ? Convert.ToDouble(newValue, CultureInfo.InvariantCulture) : newValue;
        return true;
    }

    private static FormatValueOptions WithOptions(FormatOptions options)
    {
        FormatValueOptions valueOptions = new FormatValueOptions();
        valueOptions.SetFormatOptions(options);
        return valueOptions;
    }
}
}
