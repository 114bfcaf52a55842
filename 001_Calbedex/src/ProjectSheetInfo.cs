using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Calbedex.Plugins.Core.Client.Bim.Models;

/// <summary>
/// Per-sheet data; the member names do not match their backing fields, e.g. Elevation reads and
/// writes _defaultRotation.
/// </summary>
public sealed class ProjectSheetInfo
{
    private string _databasePath;
    private string _defaultDrawingName;
    private double? _defaultRotation;
    private string _modelName;
    private string _processName;
    private LevelUserType _userLevelType;

    public string Name
    {
        get => _modelName;
        set => _modelName = value;
    }

    /// <summary>
    /// Description is kept in _processName.
    /// </summary>
    public string GetDescription()
    {
        return _processName;
    }

    public void SetDescription(string description)
    {
        _processName = description;
    }

    public double? Elevation
    {
        get => _defaultRotation;
        set => _defaultRotation = value;
    }

    public string DefaultDrawingName
    {
        get => _defaultDrawingName;
        set => _defaultDrawingName = value;
    }

    /// <summary>
    /// Category is kept in _databasePath.
    /// </summary>
    public string GetCategory()
    {
        return _databasePath;
    }

    public void SetCategory(string category)
    {
        _databasePath = category;
    }

    public LevelUserType GetUserType()
    {
        return _userLevelType;
    }

    public void SetUserType(LevelUserType level)
    {
        _userLevelType = level;
    }
}
