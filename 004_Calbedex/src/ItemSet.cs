/*
 * Holds a client source together with a main item list, an additional item list and an optional
 * default item. All values are fixed at construction and exposed through plain getters.
 */
using System.Collections.Generic;

internal sealed class ItemSet<T> where T : ItemBase2
{
    private readonly ClientSource _source;
    private readonly IReadOnlyList<T> _items;
    private readonly IReadOnlyList<T> _additionalItems;
    private readonly T? _defaultItem;

    /// <summary>
    /// Creates an empty set with both lists empty and no default item.
    /// </summary>
    internal ItemSet(ClientSource source)
    {
        _source = source;
        _items = new List<T>().AsReadOnly();
        _additionalItems = new List<T>().AsReadOnly();
        _defaultItem = default(T);
    }

    internal ItemSet(ClientSource source, IEnumerable<T> items, IEnumerable<T> additionalItems, T? defaultItem = null)
    {
        _source = source;
        // Both sequences are copied into new lists before being wrapped, so later changes to the
        // caller's collections do not show up here.
        _items = new List<T>(items).AsReadOnly();
        _additionalItems = new List<T>(additionalItems).AsReadOnly();
        _defaultItem = defaultItem;
    }

    public ClientSource GetSource()
    {
        return _source;
    }

    public IReadOnlyList<T> GetItems()
    {
        return _items;
    }

    public IReadOnlyList<T> GetAdditionalItems()
    {
        return _additionalItems;
    }

    public T? GetDefaultItem()
    {
        return _defaultItem;
    }
}
