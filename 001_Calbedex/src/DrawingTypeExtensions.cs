using App.Assets.Columns;

/// <summary>
/// Maps between the host's drawing types and ViewType2; an unmapped value throws
/// UnsupportedEnumValueException.
/// </summary>
internal static class DrawingTypeExtensions
{
	public static ViewType2 ToDrawingKind(this AppModels.DrawingTypeEnum a)
	{
		switch (a)
		{
			case AppModels.DrawingTypeEnum.Drawing:
				return ViewType2.Drawing;
			case AppModels.DrawingTypeEnum.FloorPlan:
				return ViewType2.FloorPlan;
			case AppModels.DrawingTypeEnum.CeilingPlan:
				return ViewType2.CeilingPlan;
			case AppModels.DrawingTypeEnum.EngineeringPlan:
				return ViewType2.EngineeringPlan;
			case AppModels.DrawingTypeEnum.AreaPlan:
				return ViewType2.AreaPlan;
			case AppModels.DrawingTypeEnum.Elevation:
				return ViewType2.Elevation;
			case AppModels.DrawingTypeEnum.Detail:
				return ViewType2.Detail;
			case AppModels.DrawingTypeEnum.Sheet:
				return ViewType2.Sheet;
			case AppModels.DrawingTypeEnum.Section:
				return ViewType2.Section;
			case AppModels.DrawingTypeEnum.Document:
				return ViewType2.Document;
			default:
				throw new UnsupportedEnumValueException(a);
		}
	}

	/// <summary>
	/// This enum has no Document member, so no source value here produces ViewType2.Document.
	/// </summary>
	public static ViewType2 ToDrawingKind(this CadModelClient.DrawingTypeEnum a)
	{
		switch (a)
		{
			case CadModelClient.DrawingTypeEnum.Drawing:
				return ViewType2.Drawing;
			case CadModelClient.DrawingTypeEnum.FloorPlan:
				return ViewType2.FloorPlan;
			case CadModelClient.DrawingTypeEnum.CeilingPlan:
				return ViewType2.CeilingPlan;
			case CadModelClient.DrawingTypeEnum.EngineeringPlan:
				return ViewType2.EngineeringPlan;
			case CadModelClient.DrawingTypeEnum.AreaPlan:
				return ViewType2.AreaPlan;
			case CadModelClient.DrawingTypeEnum.Elevation:
				return ViewType2.Elevation;
			case CadModelClient.DrawingTypeEnum.Detail:
				return ViewType2.Detail;
			case CadModelClient.DrawingTypeEnum.Sheet:
				return ViewType2.Sheet;
			case CadModelClient.DrawingTypeEnum.Section:
				return ViewType2.Section;
			default:
				throw new UnsupportedEnumValueException(a);
		}
	}

	public static AppModels.DrawingTypeEnum ToDocumentDrawingType(this ViewType2 a)
	{
		switch (a)
		{
			case ViewType2.Drawing:
				return AppModels.DrawingTypeEnum.Drawing;
			case ViewType2.FloorPlan:
				return AppModels.DrawingTypeEnum.FloorPlan;
			case ViewType2.CeilingPlan:
				return AppModels.DrawingTypeEnum.CeilingPlan;
			case ViewType2.EngineeringPlan:
				return AppModels.DrawingTypeEnum.EngineeringPlan;
			case ViewType2.AreaPlan:
				return AppModels.DrawingTypeEnum.AreaPlan;
			case ViewType2.Elevation:
				return AppModels.DrawingTypeEnum.Elevation;
			case ViewType2.Detail:
				return AppModels.DrawingTypeEnum.Detail;
			case ViewType2.Sheet:
				return AppModels.DrawingTypeEnum.Sheet;
			case ViewType2.Section:
				return AppModels.DrawingTypeEnum.Section;
			case ViewType2.Document:
				return AppModels.DrawingTypeEnum.Document;
			default:
				throw new UnsupportedEnumValueException(a);
		}
	}

	/// <summary>
	/// ViewType2.Document has no counterpart in this enum and always throws; callers must filter it
	/// out first.
	/// </summary>
	public static CadModelClient.DrawingTypeEnum ToModelDrawingType(this ViewType2 a)
	{
		switch (a)
		{
			case ViewType2.Drawing:
				return CadModelClient.DrawingTypeEnum.Drawing;
			case ViewType2.FloorPlan:
				return CadModelClient.DrawingTypeEnum.FloorPlan;
			case ViewType2.CeilingPlan:
				return CadModelClient.DrawingTypeEnum.CeilingPlan;
			case ViewType2.EngineeringPlan:
				return CadModelClient.DrawingTypeEnum.EngineeringPlan;
			case ViewType2.AreaPlan:
				return CadModelClient.DrawingTypeEnum.AreaPlan;
			case ViewType2.Elevation:
				return CadModelClient.DrawingTypeEnum.Elevation;
			case ViewType2.Detail:
				return CadModelClient.DrawingTypeEnum.Detail;
			case ViewType2.Sheet:
				return CadModelClient.DrawingTypeEnum.Sheet;
			case ViewType2.Section:
				return CadModelClient.DrawingTypeEnum.Section;
			case ViewType2.Document:
				throw new UnsupportedEnumValueException(a);
			default:
				throw new UnsupportedEnumValueException(a);
		}
	}
}
