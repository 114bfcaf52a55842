/// <summary>
/// Converts each DrawingType value into the view-model DrawingTypeEnum member of the same name, and
/// throws UnknownEnumException for any value it does not map.
/// </summary>
internal static class DrawingTypeMapper
{
    /// <summary>
    /// Written as an extension method, so callers can write value.ToDrawingType().
    /// </summary>
    public static ViewModels.DrawingTypeEnum ToDrawingType(this DrawingType drawingState)
    {
        switch (drawingState)
        {
            case DrawingType.Drawing:
                return ViewModels.DrawingTypeEnum.Drawing;
            case DrawingType.FloorPlan:
                return ViewModels.DrawingTypeEnum.FloorPlan;
            case DrawingType.CeilingPlan:
                return ViewModels.DrawingTypeEnum.CeilingPlan;
            case DrawingType.EngineeringPlan:
                return ViewModels.DrawingTypeEnum.EngineeringPlan;
            case DrawingType.AreaPlan:
                return ViewModels.DrawingTypeEnum.AreaPlan;
            case DrawingType.Elevation:
                return ViewModels.DrawingTypeEnum.Elevation;
            // Section, Detail, Sheet and Document are matched by equality checks in the default
            // branch rather than by case labels, but they map the same way as the cases above.
            default:
                if (drawingState == DrawingType.Section) return ViewModels.DrawingTypeEnum.Section;
                if (drawingState == DrawingType.Detail) return ViewModels.DrawingTypeEnum.Detail;
                if (drawingState == DrawingType.Sheet) return ViewModels.DrawingTypeEnum.Sheet;
                if (drawingState == DrawingType.Document) return ViewModels.DrawingTypeEnum.Document;

                // Should never hit this place!
                throw new UnknownEnumException(drawingState);
        }
    }
}
