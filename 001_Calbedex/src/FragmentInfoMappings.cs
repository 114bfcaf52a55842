using App.Assets.Columns;

internal static class FragmentInfoMappings
{
	/// <summary>
	/// Converts a fragment to a stored record field by field; a null fragment gives null.
	/// ToFragmentInfo reverses the same pairing, so change both together.
	/// </summary>
	public static DocumentRecord ToFragmentRecord(this CadModelClient.FragmentInfo a)
	{
		if (a == null)
		{
			return null;
		}
		DocumentRecord obj = new DocumentRecord
		{
			Name = a.FileID,
			Data = a.FileData,
			Label = a.GeometrySelection
		};
		obj.Path = a.BoundingVolume;
		obj.Size = a.RoomCount;
		obj.Index = a.PolygonCount;
		obj.SetFlag(a.IsMainFile);
		obj.Version = a.GrossPolygonCount;
		obj.Category = a.PayloadGuid;
		// A null drawing stays null instead of producing an empty owner record.
		obj.Owner = a.Drawing != null ? DrawingInfoMappings.ToBasicInfo(a.Drawing) : null;
		return obj;
	}

	public static CadModelClient.FragmentInfo ToFragmentInfo(this DocumentRecord a)
	{
		if (a == null)
		{
			return null;
		}
		return new CadModelClient.FragmentInfo
		{
			FileID = a.Name,
			FileData = a.Data,
			GeometrySelection = a.Label,
			BoundingVolume = a.Path,
			RoomCount = a.Size,
			PolygonCount = a.Index,
			IsMainFile = a.GetFlag(),
			GrossPolygonCount = a.Version,
			PayloadGuid = a.Category,
			Drawing = a.Owner != null ? DrawingInfoMappings.FromFullInfo(a.Owner) : null
		};
	}
}
