/// <summary>
/// Builds an AppAABB from a Statistics object, returning null for null input: minimum and maximum
/// become the X range, average and variance the Y range, median and total the Z range.
/// </summary>
internal static class AabbExtensions
{
    internal static BimApiClient.AppAABB ToAppAabb(this Statistics statistics)
    {
        if (statistics == null)
        {
            return null;
        }

        BimApiClient.AppAABB boundingBox = new BimApiClient.AppAABB();

        boundingBox.XMin = statistics.GetMinimum();
        boundingBox.XMax = statistics.GetMaximum();
        boundingBox.YMin = statistics.GetAverage();
        boundingBox.YMax = statistics.GetVariance();
        boundingBox.ZMin = statistics.GetMedian();
        boundingBox.ZMax = statistics.GetTotal();

        return boundingBox;
    }
}
