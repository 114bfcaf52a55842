using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

/// <summary>
/// Observable collection that reports property changes of its items.
/// </summary>
public sealed class NotifyingCollection<T0>
    : ObservableCollection<T0> where T0 : INotifyPropertyChanged
{
    public ItemPropertyChangedHandler ItemChanged;
    public EventHandler Cleared;

    public NotifyingCollection(List<T0> dictCollection)
    {
        foreach (var currentItem in dictCollection)
        {
            this.Add(currentItem);
        }
    }

    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        base.OnCollectionChanged(e);

        if (e.NewItems != null)
            foreach (INotifyPropertyChanged item in e.NewItems)
                item.PropertyChanged += this.PropertyChangedProp;

        if (e.OldItems != null)
            foreach (INotifyPropertyChanged item in e.OldItems)
                item.PropertyChanged -= this.PropertyChangedProp;
    }

    private void PropertyChangedProp(Object sender, PropertyChangedEventArgs e)
    {
        if (this.ItemChanged != null)
            this.ItemChanged(this, new PropertyChangedArgs(sender, e.PropertyName));
    }

    protected override void ClearItems()
    {
        foreach (INotifyPropertyChanged item in Items)
            item.PropertyChanged -= this.PropertyChangedProp;
        this.Cleared?.Invoke(this, EventArgs.Empty);
        base.ClearItems();
    }
}
