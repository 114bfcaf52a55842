/*
 * JSON envelope whose Type comes from the string table and whose point list serializes under
 * "coordinates". The list passed to the constructor is stored by reference.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

internal sealed class GeoShape : JsonEnvelope
{
	private List<double[]> coordinates;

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

	public GeoShape(List<double[]> points)
	{
		Type = StringTable.Get(1874174038);
		Coordinates = points;
	}
}
