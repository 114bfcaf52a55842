/*
 * Keyed store of item changes: read the current key, put a change under a key, put many items at
 * once, or remove a key.
 */
using System.Collections.Generic;

internal interface IIndexedStore<TKey, TItem>
{
    TKey GetCurrent();

    void Put(TKey key, ItemsChangedEventArgs<TItem> change);

    void PutAll(ICollection<TItem> items);

    void Remove(TKey key);
}
