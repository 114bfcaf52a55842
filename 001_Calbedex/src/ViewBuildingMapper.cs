/*
 * Copies view-building data field by field between Metadata2 and two ViewBuilding types, in both
 * directions: BuildingID maps to Major, BaseID to Minor, CachePath to Label, Tag to Note and Name
 * to Name. Every method returns null for null input.
 */
using App.Assets.Columns;

internal static class ViewBuildingMapper
{
	/// <summary>
	/// Extension methods, so callers write building.ToModel() on either ViewBuilding type.
	/// </summary>
	public static Metadata2 ToModel(this AppModels.ViewBuilding building)
	{
		if (building == null)
			return null;

		var model = new Metadata2();
		model.SetMajor(building.BuildingID);
		model.SetMinor(building.BaseID);
		model.Name = building.Name;
		model.SetLabel(building.CachePath);
		model.SetNote(building.Tag);
		return model;
	}

	public static Metadata2 ToModel(this CadModelClient.ViewBuilding building)
	{
		if (building == null)
			return null;

		var model = new Metadata2();
		model.SetMajor(building.BuildingID);
		model.SetMinor(building.BaseID);
		model.Name = building.Name;
		model.SetLabel(building.CachePath);
		model.SetNote(building.Tag);
		return model;
	}

	/// <summary>
	/// Chaining ToModel then ToAltViewBuilding turns an AppModels building into a CadModelClient
	/// one with the same five values.
	/// </summary>
	public static AppModels.ViewBuilding ToViewBuilding(this Metadata2 model)
	{
		if (model == null)
			return null;

		var building = new AppModels.ViewBuilding();
		building.BuildingID = model.GetMajor();
		building.BaseID = model.GetMinor();
		building.Name = model.Name;
		building.CachePath = model.GetLabel();
		building.Tag = model.GetNote();
		return building;
	}

	public static CadModelClient.ViewBuilding ToAltViewBuilding(this Metadata2 model)
	{
		if (model == null)
			return null;

		var building = new CadModelClient.ViewBuilding();
		building.BuildingID = model.GetMajor();
		building.BaseID = model.GetMinor();
		building.Name = model.Name;
		building.CachePath = model.GetLabel();
		building.Tag = model.GetNote();
		return building;
	}
}
