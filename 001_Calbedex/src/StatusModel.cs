using System;
using System.ComponentModel;
using System.Windows.Media;

/// <summary>
/// Each setter raises PropertyChanged only when the value actually changes, and the event name is
/// the property name as a string, which must match if a property is renamed.
/// </summary>
public sealed class StatusModel : INotifyPropertyChanged
{
    private PropertyChangedEventHandler propertyChanged;

    private ImageSource icon;

    private string status;

    private bool showDetail;

    private string detail;

    /// <summary>
    /// Handlers are added and removed with a compare-exchange retry loop, so concurrent subscribers
    /// never lose each other's changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged
    {
        add
        {
            PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
            PropertyChangedEventHandler propertyChangedEventHandler2;
            do
            {
                propertyChangedEventHandler2 = propertyChangedEventHandler;
                PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
                // Retries until no other thread replaced the delegate between the read and the
                // swap.
                propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref propertyChanged, value2, propertyChangedEventHandler2);
            }
            while (propertyChangedEventHandler != propertyChangedEventHandler2);
        }
        remove
        {
            PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
            PropertyChangedEventHandler propertyChangedEventHandler2;
            do
            {
                propertyChangedEventHandler2 = propertyChangedEventHandler;
                PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
                propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref propertyChanged, value2, propertyChangedEventHandler2);
            }
            while (propertyChangedEventHandler != propertyChangedEventHandler2);
        }
    }

    /// <summary>
    /// Reads the field twice, so a handler removed between the check and the call could leave it
    /// null.
    /// </summary>
    private void Raise(string propertyName)
    {
        if (propertyChanged != null)
        {
            propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public ImageSource IconPath
    {
        get
        {
            return icon;
        }
        set
        {
            if (!(icon == value))
            {
                icon = value;
                Raise("IconPath");
            }
        }
    }

    public string Status
    {
        get
        {
            return status;
        }
        set
        {
            if (status != value)
            {
                status = value;
                Raise("Status");
            }
        }
    }

    public bool ShowDetail
    {
        get
        {
            return showDetail;
        }
        set
        {
            if (showDetail != value)
            {
                showDetail = value;
                Raise("ShowDetail");
            }
        }
    }

    public string Detail
    {
        get
        {
            return detail;
        }
        set
        {
            if (detail != value)
            {
                detail = value;
                Raise("Detail");
            }
        }
    }
}
