/// <summary>
/// Wraps one instance in a ReflectiveInvoker, passing it as both arguments, and forwards each
/// lookup to it, turning the invoker's two-item tuples into named title and description pairs.
/// </summary>
internal sealed class LocalizedLookup<TLocalizable, TKey> where TLocalizable : IValueConverter<TKey>
{
    #region Fields

    private ReflectiveInvoker<TLocalizable, TKey> _res;

    #endregion Fields

    #region Constructors

    public LocalizedLookup(TLocalizable instance)
    {
        _res = new ReflectiveInvoker<TLocalizable, TKey>(instance, instance);
    }

    #endregion Constructors

    #region Public methods

    public (string title, string description) GetLabels(TKey key)
    {
        var tuple = _res.CreateResponse(key);

        return (tuple.Item1, tuple.Item2);
    }

    public string GetLabel(string key)
    {
        return _res.ExtractPayload(key);
    }

    public T GetValue<T>(string key, string suffix)
    {
        return _res.ReadField<T>(key, suffix);
    }

    public (string title, string description)? FindLabels(string key)
    {
        var tuple = _res.Dispatch(key, false);

        // A null tuple from Dispatch is passed on as null instead of being read, so callers must
        // check HasValue.
        if (tuple != null)
        {
            return (tuple.Item1, tuple.Item2);
        }
        return null;
    }

    #endregion Public methods
}
