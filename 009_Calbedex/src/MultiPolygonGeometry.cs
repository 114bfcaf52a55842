/*
 * Geometry whose inherited Type is set to "MultiPolygon". Its coordinates, nested as polygons,
 * then rings, then double-array positions, serialize under the JSON key "coordinates".
 */
using Newtonsoft.Json;
using System.Collections.Generic;

sealed class MultiPolygonGeometry : JsonEnvelope
{
    List<List<List<double[]>>> coordinates;

    public MultiPolygonGeometry(List<List<List<double[]>>> coordinates)
    {
        Type = "MultiPolygon";
        this.coordinates = coordinates;

    }

    [JsonProperty("coordinates")]
    public List<List<List<double[]>>> Coordinates
    {
        get { return coordinates; }
        set { coordinates = value; }
    }
}
