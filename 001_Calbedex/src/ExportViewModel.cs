/*
 * Holds bindable state for WPF: a logo image, a list of export entries, a list of statuses and a
 * selected index. The logo, statuses and index setters store the new value and then raise
 * PropertyChanged through OnPropertyChanged, and do neither when the value is unchanged.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

public sealed class ExportViewModel : INotifyPropertyChanged
{
    private ImageSource _calbedexLogo;

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Invoke this method when a property value has changed.
    /// </summary>
    /// <param name="propName">Property name</param>
    protected void OnPropertyChanged(string propName)
    {
        // With no subscribers the event field is null, so this check keeps the raise from
        // throwing.
        if (this.PropertyChanged != null)
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
    }

    public ImageSource CalbedexLogo
    {
        get
        {
            return this._calbedexLogo;
        }
        set
        {
            if (this._calbedexLogo == value) return;
            this._calbedexLogo = value;
            this.OnPropertyChanged("CalbedexLogo");
        }
    }

    /// <summary>
    /// This property raises no change notification, so assigning a new collection is not announced;
    /// only edits inside the collection are.
    /// </summary>
    public ObservableCollection<ExportModel> ExportModels { get; set; }
    private ObservableCollection<StatusModel> _statuses;
    public ObservableCollection<StatusModel> Statuses
    {
        get
        {
            return _statuses;
        }
        set
        {
            if (_statuses == value) return;
            _statuses = value;
            OnPropertyChanged(StringResolver.Resolve(539544877));
        }
    }
    private int _selectedModelIndex;
    public int ModelIndex
    {
        get
        {
            return _selectedModelIndex;
        }
        set
        {
            if (_selectedModelIndex == value) return;
            _selectedModelIndex = value;
            OnPropertyChanged("ModelIndex");
        }
    }

    /// <summary>
    /// Each entry carries the StatusViewModel state plus the CommandRequest it refers to.
    /// </summary>
    public sealed class ExportModel : StatusViewModel
    {
        public CommandRequest Model;
    }
}
