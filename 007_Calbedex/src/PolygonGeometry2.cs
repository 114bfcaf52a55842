/*
 * Polygon payload whose PayloadType is "Polygon". Newtonsoft.Json writes Coordinates as
 * "coordinates", a list of rings, each a list of number arrays.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

internal sealed class PolygonGeometry2 : TypedPayload
{
    private List<List<double[]>> coordinates;

    public PolygonGeometry2(List<List<double[]>> coordinates)
    {
        this.PayloadType = "Polygon";
        this.Coordinates = coordinates;
    }

    [JsonProperty("coordinates")]
    public List<List<double[]>> Coordinates
    {
        get { return coordinates; }
        set { coordinates = value; }
    }
}
