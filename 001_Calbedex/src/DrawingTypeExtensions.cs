/*
 * Four extension methods convert drawing kinds in both directions between ViewType2 and the
 * BimApiClient and CadModelClient enums, mapping each value to the member of the same name.
 * Document is mapped on the BimApiClient side but not on the CadModelClient side. As a result, a
 * Document view survives a round trip through BimApiClient but cannot be turned into a
 * CadModelClient value.
 */
using App.Assets.Columns;

/// <summary>
/// Maps between the host's drawing types and ViewType2; an unmapped value throws
/// UnknownEnumMappingException.
/// </summary>
internal static class DrawingTypeExtensions
{
	/// <summary>
	/// Maps all ten BimApiClient kinds, Document included, to the ViewType2 member of the same
	/// name; any other value throws.
	/// </summary>
	public static ViewType2 ToDrawingKind(this BimApiClient.DrawingTypeEnum a)
	{
		switch (a)
		{
			case BimApiClient.DrawingTypeEnum.Drawing:
				return ViewType2.Drawing;
			case BimApiClient.DrawingTypeEnum.FloorPlan:
				return ViewType2.FloorPlan;
			case BimApiClient.DrawingTypeEnum.CeilingPlan:
				return ViewType2.CeilingPlan;
			case BimApiClient.DrawingTypeEnum.EngineeringPlan:
				return ViewType2.EngineeringPlan;
			case BimApiClient.DrawingTypeEnum.AreaPlan:
				return ViewType2.AreaPlan;
			case BimApiClient.DrawingTypeEnum.Elevation:
				return ViewType2.Elevation;
			case BimApiClient.DrawingTypeEnum.Detail:
				return ViewType2.Detail;
			case BimApiClient.DrawingTypeEnum.Sheet:
				return ViewType2.Sheet;
			case BimApiClient.DrawingTypeEnum.Section:
				return ViewType2.Section;
			case BimApiClient.DrawingTypeEnum.Document:
				return ViewType2.Document;
			default:
				throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(a);
		}
	}

	/// <summary>
	/// Handles nine kinds and has no Document case, so any value outside those nine throws.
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
				throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(a);
		}
	}

	/// <summary>
	/// The inverse of the BimApiClient ToDrawingKind above for all ten kinds, so converting there
	/// and back returns the starting value.
	/// </summary>
	public static BimApiClient.DrawingTypeEnum ToDocumentDrawingType(this ViewType2 a)
	{
		switch (a)
		{
			case ViewType2.Drawing:
				return BimApiClient.DrawingTypeEnum.Drawing;
			case ViewType2.FloorPlan:
				return BimApiClient.DrawingTypeEnum.FloorPlan;
			case ViewType2.CeilingPlan:
				return BimApiClient.DrawingTypeEnum.CeilingPlan;
			case ViewType2.EngineeringPlan:
				return BimApiClient.DrawingTypeEnum.EngineeringPlan;
			case ViewType2.AreaPlan:
				return BimApiClient.DrawingTypeEnum.AreaPlan;
			case ViewType2.Elevation:
				return BimApiClient.DrawingTypeEnum.Elevation;
			case ViewType2.Detail:
				return BimApiClient.DrawingTypeEnum.Detail;
			case ViewType2.Sheet:
				return BimApiClient.DrawingTypeEnum.Sheet;
			case ViewType2.Section:
				return BimApiClient.DrawingTypeEnum.Section;
			case ViewType2.Document:
				return BimApiClient.DrawingTypeEnum.Document;
			default:
				throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(a);
		}
	}

	/// <summary>
	/// Document has its own case that throws the same exception as default. A ViewType2.Document
	/// obtained from the BimApiClient side therefore cannot be converted here.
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
				throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(a);
			default:
				throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(a);
		}
	}
}
