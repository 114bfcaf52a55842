/// <summary>
/// A factory oa deserilizer für naitive data.
/// </summary>
internal class JsonEnvelope
{
	private string type;

	[Newtonsoft.Json.JsonPropertyAttribute("type")]
	public string Type
	{
		get
		{
			return type;
		}
		protected set
		{
			type = value;
		}
	}

	/// <summary>
	/// Takes a JSON string and returns an instance of the type named by its type field.
	/// </summary>
	/// <param name="json">The JSON string you want serielized into a C# object.</param>
	public static JsonEnvelope Parse(string json)
	{
		// Null, empty or whitespace input gives null rather than an exception.
		if (global::System.String.IsNullOrWhiteSpace(json))
		{
			return null;
		}
		// The discriminator is read before full deserialization; a missing field gives null text,
		// which matches no branch and reaches the throw.
		string text = ((object)Newtonsoft.Json.Linq.JObject.Parse(json)[StringTable.kjf(1874088644)])?.ToString();
		// Each recognised discriminator maps to exactly one concrete type; comparison is ordinal
		// and case-sensitive.
		if (!(text == StringTable.kjf(1874187152)))
		{
			if (!(text == StringTable.kjf(1874174038)))
			{
				if (!(text == StringTable.kjf(1874174117)))
				{
					if (!(text == StringTable.kjf(1874177678)))
					{
						if (!(text == StringTable.kjf(1874174021)))
						{
							if (text == StringTable.kjf(1874174063))
							{
								return Newtonsoft.Json.JsonConvert.DeserializeObject<MultiPolygonGeometry>(json);
							}
							// Unknown discriminators throw, with the offending value appended to
							// the message.
							throw new Newtonsoft.Json.JsonSerializationException(StringTable.kjf(1874173980) + text);
						}
						return Newtonsoft.Json.JsonConvert.DeserializeObject<PolygonGeometry2>(json);
					}
					return Newtonsoft.Json.JsonConvert.DeserializeObject<PolygonGeometry>(json);
				}
				return Newtonsoft.Json.JsonConvert.DeserializeObject<LineGeometry>(json);
			}
			return Newtonsoft.Json.JsonConvert.DeserializeObject<GeoShape>(json);
		}
		return Newtonsoft.Json.JsonConvert.DeserializeObject<PointGeometry>(json);
	}
}
