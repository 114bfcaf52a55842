using Autodesk.Revit.DB;

public static class ElementIdExtensions
{
	/// <summary>
	/// 由 long 转 ElementId.
	/// </summary>
	public static ElementId ToElementId(long id)
	{
		// Ids outside the int range do not survive the cast.
		return new ElementId((int)id);
	}

	/// <summary>
	/// 由 ElementId 转 long
	/// </summary>
	public static long ToLong(this ElementId id)
	{
		return id.IntegerValue;
	}
}
