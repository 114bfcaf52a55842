/// <summary>
/// Holds plugin settings: a project name, an output folder, and a minimum and maximum area that
/// default to 10,000,000 and 20,000,000. The shared instance is reached through LoadCurrent. Each
/// getter and setter simply reads or writes its field.
/// </summary>
public sealed class RevitSettings : Calbedex.Plugins.Revit.Settings {
    private string? _projectName;
    private string? _outputFolder;
    private int _minimumArea;
    private int _maximumArea;

    public RevitSettings() {
        SetMinimumArea(10000000);
        SetMaximumArea(20000000);
    }

    public static RevitSettings? LoadCurrent() {
        // The as cast yields null when the base GetInstance result is null or is not a
        // RevitSettings.
        return Calbedex.Plugins.Revit.Settings.GetInstance() as RevitSettings;
    }

    public string? GetProjectName() {
        return this._projectName;
    }

    public void SetProjectName(string? value) {
        this._projectName = value;
    }

    public string? GetOutputFolder() {
        return this._outputFolder;
    }

    public void SetOutputFolder(string? value) {
        this._outputFolder = value;
    }

    public int GetMinimumArea() {
        return this._minimumArea;
    }

    /// <summary>
    /// The value is stored as given; the setters do not compare the minimum with the maximum.
    /// </summary>
    public void SetMinimumArea(int value) {
        this._minimumArea = value;
    }

    public int GetMaximumArea() {
        return this._maximumArea;
    }

    public void SetMaximumArea(int value) {
        this._maximumArea = value;
    }
}
