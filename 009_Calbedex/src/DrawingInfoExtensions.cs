/// <summary>
/// Copies a drawing's name, number and external id into the three TextValues slots, in that order;
/// a null drawing gives null.
/// </summary>
internal static class DrawingInfoExtensions {
public static TextValues ToDrawingMetadata(this BimApiClient.DrawingInfo draw){if (draw is null) return null;
TextValues RS_BP_Data = new TextValues();RS_BP_Data.SetFirstValue(draw.DrawingName);
RS_BP_Data.SetSecondValue(draw.DrawingNumber);RS_BP_Data.SetThirdValue(draw.DrawingExternalId);return RS_BP_Data; }}
