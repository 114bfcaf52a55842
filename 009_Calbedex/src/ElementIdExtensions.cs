/*
 * Converts Revit ElementId values to and from 64-bit integers, both ways through the id's value.
 */
using Autodesk.Revit.DB;

public static class ElementIdExtensions
{
	public static ElementId ToElementId(long value)
	{
		return new ElementId(value);
	}

	public static long ToLong(this ElementId elementId)
	{
		return elementId.Value;
	}
}
