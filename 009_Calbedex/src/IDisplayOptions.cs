using System;
using System.Collections.Generic;
using System.Threading.Tasks;

public interface IDisplayOptions
{
    bool GetShowGrid();
    void SetShowGrid(bool value);
    bool GetShowLabels();
    void SetShowLabels(bool value);
    bool GetShowHidden();
    void SetShowHidden(bool value);
    /// <summary>The project the settings belong to.</summary>
    Identifier2 Source { get; }
    /// <summary>The drawing file extensions the project accepts.</summary>
    List<string> Includes { get; }
    /// <summary>The model file extensions the project accepts.</summary>
    List<string> Excludes { get; }
}
