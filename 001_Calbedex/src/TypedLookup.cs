/// <summary>
/// Wraps one RemoteCallDispatcher built from a single map, forwards each lookup to it and turns
/// tuple results into value tuples.
/// </summary>
internal sealed class TypedLookup<T0, T1>
	where T0 : IConverter<T1>
{
	private RemoteCallDispatcher<T0, T1> dispatcher;

	public TypedLookup(T0 map)
	{
		// The same map object fills both dispatcher arguments.
		dispatcher = new RemoteCallDispatcher<T0, T1>(map, map);
	}

	public (string, string) ResolvePair(T1 key)
	{
		var entity = dispatcher.Serialize(key);
		return (entity.Item1, entity.Item2);
	}

	public string ResolveName(string key)
	{
		return dispatcher.ExtractBody(key);
	}

	public T GetValue<T>(string key, string enumTypeName)
	{
		return dispatcher.ReadField<T>(key, enumTypeName);
	}

	public (string, string)? ResolveNullablePair(string key)
	{
		var entityAndPredefinedType = dispatcher.ProcessRequest(key, false);
		// A null result from ProcessRequest becomes a null pair rather than throwing.
		if (entityAndPredefinedType != null)
			return (entityAndPredefinedType.Item1, entityAndPredefinedType.Item2);
		return null;
	}
}
