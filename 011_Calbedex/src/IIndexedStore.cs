using System.Collections.Generic;

/// <summary>
/// Store keyed by TKey; PutAll adds a collection of items at once.
/// </summary>
internal interface IIndexedStore<TKey, TItem>
{
    TKey GetCurrent();

    void Put(TKey p0, ItemsChangedEventArgs<TItem> p1);

    void PutAll(ICollection<TItem> p0);

    void Remove(TKey p0);
}
