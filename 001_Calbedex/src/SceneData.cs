/*
 * Holds two lists for a scene: the layers, as ProjectSheetInfo, and the markers, as value pairs.
 */
using System.Collections.Generic;

public sealed class SceneData
{
    private List<ProjectSheetInfo> _layers;

    private List<ValuePair> _markers;

    /// <summary>
    /// Returns the stored list itself, not a copy, or null if SetLayers was never called.
    /// </summary>
    public List<ProjectSheetInfo> GetLayers()
    {
        return _layers;
    }

    public void SetLayers(List<ProjectSheetInfo> value)
    {
        _layers = value;
    }

    public List<ValuePair> GetMarkers()
    {
        return _markers;
    }

    public void SetMarkers(List<ValuePair> value)
    {
        _markers = value;
    }
}
