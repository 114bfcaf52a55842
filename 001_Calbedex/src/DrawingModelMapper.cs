/*
 * Converts between the API drawing model and the in-app snapshot in both directions. A null input
 * gives null, and the nested building model goes through ViewBuildingModelMapper only when
 * present. The fragment external ID is copied unchanged.
 */
using DrawingModelData = App.Assets.Columns.CadModelClient.DrawingModelData;

internal static class DrawingModelMapper
{
	public static ModelSnapshot ToViewModel(this DrawingModelData a)
	{
		if (a == null)
		{
			return null;
		}
		ModelSnapshot snapshot = new ModelSnapshot();
		snapshot.nfi((a.BuildingModel == null) ? null : ViewBuildingModelMapper.ToBuildingRecord(a.BuildingModel));
		snapshot.nfk(a.FragmentExternalID);
		return snapshot;
	}

	public static DrawingModelData ToDrawingModel(this ModelSnapshot a)
	{
		if (a != null)
		{
			DrawingModelData obj = new DrawingModelData
			{
				BuildingModel = ((a.nfh() == null) ? null : ViewBuildingModelMapper.ToApiBuildingModel(a.nfh())),
				FragmentExternalID = a.nfj()
			};
			return obj;
		}
		return null;
	}
}
