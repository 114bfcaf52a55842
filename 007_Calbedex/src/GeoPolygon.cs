/*
 * Polygon payload whose type tag is set from a resource string in the constructor; its
 * coordinates, a list of lists of double arrays, serialize under the JSON name "coordinates".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

internal sealed class GeoPolygon : TypedPayload
{
    private List<List<double[]>> _coordinates;

    public GeoPolygon(List<List<double[]>> coordinates)
    {
        PayloadType = ResourceStringLoader.LookupString(1372477513);
        Coordinates = coordinates;
    }

    [JsonProperty("coordinates")]
    public List<List<double[]>> Coordinates
    {
        get
        {
            return this._coordinates;
        }
        set
        {
            this._coordinates = value;
        }
    }
}
