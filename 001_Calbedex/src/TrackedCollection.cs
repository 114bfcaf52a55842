using System;
using System.Collections.Generic;
using System.ComponentModel;
using CompletionHandler = ItemPropertyChangedHandler;
using CompletionArgs = PropertyChangedArgs;

/// <summary>
/// Class to simplify the user interface logic.
/// </summary>
public sealed class TrackedCollection<T> : System.Collections.ObjectModel.ObservableCollection<T>
	where T : INotifyPropertyChanged
{
	/// <summary>
	/// Raised with the collection as sender and the changed item and property name in the args.
	/// </summary>
	public CompletionHandler itemPropertyChanged;

	/// <summary>
	/// Raised before the items are removed, so handlers still see the full list.
	/// </summary>
	public EventHandler cleared;

	/// <summary>
	/// Class to simplify the user interface logic and tell it which Settings in the list changed to refresh.
	/// </summary>
	/// <param name="collection">Collection of items to be added to the ObservableCollection.</param>
	public TrackedCollection(List<T> collection)
	{
		// Each Add raises a collection change, which subscribes to that item.
		foreach (var element in collection)
		{
			Add(element);
		}
	}

	protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
	{
		// Remove/Add event handlers to the old/new items.

		base.OnCollectionChanged(e);

		// Subscribing after the base call means items added by a handler of the base event are
		// handled once that event returns.
		if (e.NewItems != null)
		{
			foreach (var item in e.NewItems)
			{
				((INotifyPropertyChanged)item).PropertyChanged += OnItemPropertyChanged;
			}
		}
		// A replaced or removed item is unsubscribed so it no longer reports changes.
		if (e.OldItems != null)
		{
			foreach (var item in e.OldItems)
			{
				((INotifyPropertyChanged)item).PropertyChanged -= OnItemPropertyChanged;
			}
		}
	}

	void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		if (itemPropertyChanged != null)
		{
			itemPropertyChanged(this, new CompletionArgs(sender, e.PropertyName));
		}
	}

	/// <summary>
	/// Clear raises Reset with no old items, so handlers must be removed here or cleared items keep
	/// reporting.
	/// </summary>
	protected override void ClearItems()
	{
		foreach (var item in Items)
		{
			((INotifyPropertyChanged)item).PropertyChanged -= OnItemPropertyChanged;
		}

		if (cleared != null)
		{
			cleared(this, EventArgs.Empty);
		}

		base.ClearItems();
	}
}
