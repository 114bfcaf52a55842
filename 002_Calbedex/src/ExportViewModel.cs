using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Media;

/// <summary>
/// Represents the view-model of the export control.
/// </summary>
public sealed class ExportViewModel : INotifyPropertyChanged
{

    #region Public Types

    /// <summary>
    /// Represents a single export model.
    /// </summary>
    public sealed class ExportModel : ModelBase
    {
        /// <summary>
        /// The export outcome of the model.
        /// </summary>
        public ExportOutcome Payload;
    }
    #endregion

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;
    #endregion

    #region Public Properties

    /// <summary>
    /// Gets/sets the Calbedex logo.
    /// </summary>
    public ImageSource CalbedexLogo
    {
        get
        {
            // Returns the stored image as is; may be null until a caller assigns a logo.
            return this.calbedexLogo;
        }
        set
        {
            // Equality check on reference, so reassigning the same image raises no change
            // notification.
            if (this.calbedexLogo == value)
            {
                return;
            }

            this.calbedexLogo = value;
            this.RaisePropertyChanged(StringResolver.ResolveString(-1736882947));
        }
    }

    /// <summary>
    /// Gets/sets the export models collection.
    /// </summary>
    public ObservableCollection<ExportModel> ExportModels
    {
        get
        {
            return this.exportModels;
        }
        // Unlike the other setters, this one raises no change notification, so a bound view keeps
        // showing the old collection after a replacement. Only changes inside the collection reach
        // the view.
        set
        {
            this.exportModels = value;
        }
    }

    /// <summary>
    /// Gets/sets the status bar observable collection.
    /// </summary>
    public ObservableCollection<ExportStatus2> Statuses
    {
        get
        {
            return this.statuses;
        }
        set
        {
            // Skipping an unchanged reference avoids a redundant refresh of the bound status bar.
            if (this.statuses == value)
            {
                return;
            }

            this.statuses = value;
            this.RaisePropertyChanged(StringResolver.ResolveString(-1736904463));
        }
    }

    /// <summary>
    /// Gets/sets the index of the model to export.
    /// </summary>
    public int ModelIndex
    {
        get
        {
            return this.modelIndex;
        }
        set
        {
            // Writing the current index again is a no-op and raises no notification.
            if (this.modelIndex == value)
            {
                return;
            }
            this.modelIndex = value;
            this.RaisePropertyChanged(StringResolver.ResolveString(-1736904512));
        }
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Invokes the control to raise the event.
    /// </summary>
    /// <param name="propertyName">The name of the property to raise for.</param>
    [NotifyChange]
    protected void RaisePropertyChanged(string propertyName)
    {
        // Copying the handler to a local first means a subscriber leaving on another thread
        // between the null check and the call cannot cause a null dereference.
        var _eventHandler = this.PropertyChanged;
        if (_eventHandler == null)
        {
            return;
        }

        _eventHandler(this, new PropertyChangedEventArgs(propertyName));
    }
    #endregion

    #region Private Fields

    private ImageSource calbedexLogo;
    private ObservableCollection<ExportModel> exportModels;
    private ObservableCollection<ExportStatus2> statuses;
    private int modelIndex;
    #endregion
}
