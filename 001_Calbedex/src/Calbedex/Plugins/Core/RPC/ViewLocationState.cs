/*
 * A plain bag of settable properties that carries one view's state, with no logic of its own.
 * Nullable numbers, keys and reference-typed strings and lists let any part be left unset. Each
 * field is read and written as a whole.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC;

public class ViewLocationState
{
    public ViewStateEnum ViewState { get; set; }

    /// <summary>
    /// Nullable, so an unset building stays null and is not confused with an ID of 0.
    /// </summary>
    public int? BuildingBaseID { get; set; }

    public string DrawingExternalID { get; set; }

    public int? DrawingID { get; set; }

    public string LevelExternalID { get; set; }

    public DoubleTwo View2 { get; set; }

    public DoubleThree View3 { get; set; }

    public DoubleThree Dir3 { get; set; }

    public DoubleThree Click3 { get; set; }

    public DoubleTwo LatLon { get; set; }

    public double? ZoomLevel { get; set; }

    /// <summary>
    /// Null and empty are distinct values here, and nothing in this class turns one into the other.
    /// </summary>
    public List<string> SelectedElementUniqueIDs { get; set; }

    public List<string> PeelData { get; set; }

    public List<double> ClippingData { get; set; }

    public LongKey? CaptureItemID { get; set; }

    public string FilterDescriptor { get; set; }

    public List<int> WorkPackageFilterIDs { get; set; }

    public DoubleFour MeasurePlane { get; set; }

    public string Measurements { get; set; }

    public string ViewPortExternalID { get; set; }

    public List<KeyValueSharedIntString> pointCloudViewCaptureGroupIDs { get; set; }

    public LongKey? ActiveCustomMapProviderID { get; set; }

    public int? ActiveMapProviderType { get; set; }

    public string MapOverlayState { get; set; }
}
