using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;

/// <summary>
///     Class for storing model data with public properties for the databbinding
/// </summary>
public class StatusViewModel : INotifyPropertyChanged
{
    private ImageSource _logo;
    private bool _preview;
    private bool _processing;
    private string _progressText;
    private ObservableCollection<StatusModel> _statuses;
    private bool _success;

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// The handler is read twice, so an unsubscribe between the check and the call can lead to a
    /// null call.
    /// </summary>
    private void OnPropertyChanged(string prop)
    {
        if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(prop));
    }

    public ImageSource CalbedexLogo
    {
        get => _logo;
        set
        {
            if (_logo == value)
                return;
            _logo = value;

            OnPropertyChanged("CalbedexLogo");
        }
    }

    public bool Success
    {
        get => _success;
        set
        {
            if (_success == value)
                return;
            _success = value;

            OnPropertyChanged("Success");
        }
    }

    public bool Processing
    {
        get => _processing;
        set
        {
            if (_processing == value)
                return;
            _processing = value;

            OnPropertyChanged("Processing");
        }
    }

    public bool PreviewReady
    {
        get => _preview;
        set
        {
            if (_preview == value)
                return;
            _preview = value;

            OnPropertyChanged("PreviewReady");
        }
    }

    public string ProcessingText
    {
        get => _progressText;
        set
        {
            // Strings are compared by value here, so assigning equal text raises no event.
            if (_progressText == value)
                return;
            _progressText = value;

            // The event names ProcessingText, so a binding to
            // ProcessingText is told of this change.
            OnPropertyChanged("ProcessingText");
        }
    }

    public ObservableCollection<StatusModel> Statuses
    {
        get => _statuses;
        set
        {
            // The reference is compared, so items changing inside the same collection raise no
            // event here.
            if (_statuses == value)
                return;
            _statuses = value;
            OnPropertyChanged("Statuses");
        }
    }
}
