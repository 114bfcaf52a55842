using System;

/// <summary>
/// Event data of NotifyingCollection.ItemChanged: the item whose property changed and the
/// property's name.
/// </summary>
public sealed class PropertyChangedArgs : EventArgs
{
    public PropertyChangedArgs(object item, string propertyName)
    {
        Item = item;
        PropertyName = propertyName;
    }

    public object Item { get; }

    public string PropertyName { get; }
}

/// <summary>
/// Handler of NotifyingCollection.ItemChanged; the sender is the collection.
/// </summary>
public delegate void ItemPropertyChangedHandler(object sender, PropertyChangedArgs e);
