/*
 * JSON point geometry that sets a fixed type string and stores x then y as the coordinates array.
 */
using Newtonsoft.Json;

internal sealed class PointGeometry : JsonEnvelope
{
    public PointGeometry(double x, double y)
    {
        Type = StringTable.kjf(1874187152);
        Coordinates = new double[] { x, y };
    }

    [JsonProperty("coordinates")]
    public double[] Coordinates { get; set; }
}
