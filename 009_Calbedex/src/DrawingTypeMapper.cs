/// <summary>
/// Maps each ViewCategory value to the BimApiClient.DrawingTypeEnum member of the same name through
/// an extension method, with one switch arm per category. Any value without an arm, including an
/// undefined integer cast to ViewCategory, throws UnknownEnumMappingException carrying that value
/// instead of returning a default, so every new category needs its own arm here.
/// </summary>
internal static class DrawingTypeMapper
{
    public static BimApiClient.DrawingTypeEnum ToDrawingType(this ViewCategory value)
        => value switch
        {
            ViewCategory.Drawing => BimApiClient.DrawingTypeEnum.Drawing,
            ViewCategory.FloorPlan => BimApiClient.DrawingTypeEnum.FloorPlan,
            ViewCategory.CeilingPlan => BimApiClient.DrawingTypeEnum.CeilingPlan,
            ViewCategory.EngineeringPlan => BimApiClient.DrawingTypeEnum.EngineeringPlan,
            ViewCategory.AreaPlan => BimApiClient.DrawingTypeEnum.AreaPlan,
            ViewCategory.Elevation => BimApiClient.DrawingTypeEnum.Elevation,
            ViewCategory.Detail => BimApiClient.DrawingTypeEnum.Detail,
            ViewCategory.Section => BimApiClient.DrawingTypeEnum.Section,
            ViewCategory.Sheet => BimApiClient.DrawingTypeEnum.Sheet,
            ViewCategory.Document => BimApiClient.DrawingTypeEnum.Document,
            _ => throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(value),
        };
}
