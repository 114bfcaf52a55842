/*
 * Typed payload carrying a list of coordinate arrays, serialized by Json.NET under "coordinates".
 * Its payload type is set from a resource string when it is constructed.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

internal sealed class PolygonData : TypedPayload
{
    private List<double[]> coordinates;

    public PolygonData(List<double[]> coordinates)
    {
        PayloadType = ResourceStringLoader.LookupString(1372476936);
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
