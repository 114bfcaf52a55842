/*
 * Maps a ViewBuilding into a new ProjectRecordInfo: BuildingID to ordinal, BaseID to count, Name
 * to label, CachePath to tag, Tag to note. Null gives null.
 */
using ViewModels;

internal static class ViewBuildingMapper
{
	public static ProjectRecordInfo ToBuildingInfo(this ViewBuilding building)
	{
		if (building == null)
		{
			return null;
		}
		ProjectRecordInfo info = new ProjectRecordInfo();
		info.SetOrdinal(building.BuildingID);
		info.SetCount(building.BaseID);
		info.SetLabel(building.Name);
		info.SetTag(building.CachePath);
		info.SetNote(building.Tag);
		return info;
	}
}
