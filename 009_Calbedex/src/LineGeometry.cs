/*
 * JSON geometry envelope for a line: the constructor sets Type from a string table entry and
 * stores the coordinates, which serialize under "coordinates" as arrays of doubles.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

internal sealed class LineGeometry : JsonEnvelope
{
    private List<double[]> coordinates;

    public LineGeometry(List<double[]> coordinates)
    {
        Type = StringTable.Get(1874174117);
        Coordinates = coordinates;
    }

    [JsonProperty("coordinates")]
    public List<double[]> Coordinates
    {
        get
        {
            return coordinates;
        }
        set
        {
            coordinates = value;
        }
    }
}
