/*
 * Converts in both directions between a long and an ElementId by way of the element's integer
 * value.
 */
using Autodesk.Revit.DB;

public static class ElementIdExtensions
{
    public static ElementId ToElementId(long value)
    {
        return new ElementId((int)value);
    }

    public static long ToLong(this ElementId elementId)
    {
        return elementId.IntegerValue;
    }
}
