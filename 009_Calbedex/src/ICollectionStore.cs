using System.Collections.Generic;

/// <summary>
/// Add takes change event args rather than an item, so the store records changes keyed by TKey.
/// </summary>
internal interface ICollectionStore<TKey, TItem>
{
    TKey GetKey();
    void Add(TKey key, ItemsChangedEventArgs<TItem> args);
    void AddRange(ICollection<TItem> items);
    void Remove(TKey key);
}
