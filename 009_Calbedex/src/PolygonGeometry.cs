/*
 * JSON geometry whose type comes from the string table and whose coordinates are rings of points.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

internal sealed class PolygonGeometry : JsonEnvelope
{
	private List<List<double[]>> coordinates;

	public PolygonGeometry(List<List<double[]>> rings)
	{
		Type = StringTable.kjf(1874177678);
		Coordinates = rings;
	}

	/// <summary>
	/// Serialized as "coordinates". Each inner list is one ring, and each double array is one
	/// point.
	/// </summary>
	[JsonProperty("coordinates")]
	public List<List<double[]>> Coordinates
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
