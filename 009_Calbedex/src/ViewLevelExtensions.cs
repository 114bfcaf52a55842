/// <summary>
/// Maps an API view level to a TaskRecord field by field and converts its user type to a code; a
/// null level gives null.
/// </summary>
internal static class ViewLevelExtensions
{
	public static TaskRecord ToViewLevelModel(this BimApiClient.ViewLevel viewLevel)
	{
		if (viewLevel == null)
		{
			return null;
		}
		TaskRecord record = new TaskRecord();
		record.SetTitle(viewLevel.Name);
		record.SetCode(viewLevel.ExternalID);
		record.SetAmount(viewLevel.Elevation);
		record.SetNote(viewLevel.DefaultDrawingName);
		record.SetUnit(viewLevel.DefaultDrawingExternalID);
		record.SetOwnerRecord(UserTypeConverter.ToUserTypeCode(viewLevel.UserType));
		return record;
	}
}
