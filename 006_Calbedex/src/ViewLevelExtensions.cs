/// <summary>
/// Converts an API view level into a LevelRecord, copying its fields and mapping its user type
/// through UserTypeMapper.
/// </summary>
internal static class ViewLevelExtensions
{
	public static LevelRecord ToLevelSummary(this ApiContracts.ViewLevel e)
	{
		// A null input returns null instead of throwing.
		if (e == null)
		{
			return null;
		}
		return new LevelRecord
		{
			Name = e.Name,
			ExternalId = e.ExternalID,
			Elevation = e.Elevation,
			DefaultDrawingName = e.DefaultDrawingName,
			DefaultDrawingExternalId = e.DefaultDrawingExternalID,
			UserType = UserTypeMapper.ToUserType(e.UserType)
		};
	}
}
