/*
 * JSON payload holding three nested list levels of double arrays under "coordinates". PayloadType
 * is set from a looked-up string when it is constructed.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

internal sealed class MultiPolygonGeometry : TypedPayload
{
	private List<List<List<double[]>>> coordinatesValue;

	[JsonProperty("coordinates")]
	public List<List<List<double[]>>> Coordinates
	{
		get
		{
			return coordinatesValue;
		}
		set
		{
			coordinatesValue = value;
		}
	}

	public MultiPolygonGeometry(List<List<List<double[]>>> coordinates)
	{
		PayloadType = ResourceStringLoader.LookupString(1372473809);
		Coordinates = coordinates;
	}
}
