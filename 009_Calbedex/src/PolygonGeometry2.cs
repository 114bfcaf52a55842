/*
 * Geometry whose inherited Type is set to "MultiLineString". Its lines, each a list of
 * double-array positions, serialize under the JSON key "coordinates".
 */
using Newtonsoft.Json;
using System.Collections.Generic;

sealed class PolygonGeometry2 : JsonEnvelope
{
    List<List<double[]>> coordinates;

    public PolygonGeometry2(List<List<double[]>> coordinates)
    {
        Type = "MultiLineString";
        this.coordinates = coordinates;
    }

    [JsonProperty("coordinates")]
    public List<List<double[]>> Coordinates
    {
        get { return coordinates; }
        set { coordinates = value; }
    }
}
