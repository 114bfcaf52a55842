using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class ViewLocationState
    {
    /// <summary>
    /// Only ViewState always holds a value; every other member may be null, so readers must handle
    /// unset fields.
    /// </summary>
    public ViewStateEnum ViewState { get; set; }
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
    public List<string> SelectedElementUniqueIDs { get; set; }
    public List<string> PeelData { get; set; }
    public List<double> ClippingData { get; set; }
    public EntityId? CaptureItemID { get; set; }
    public string FilterDescriptor { get; set; }
    public List<int> WorkPackageFilterIDs { get; set; }
    public DoubleFour MeasurePlane { get; set; }
    public string Measurements { get; set; }
    public string ViewPortExternalID { get; set; }
    public List<KeyValueSharedIntString> pointCloudViewCaptureGroupIDs { get; set; }
    public EntityId? ActiveCustomMapProviderID { get; set; }
    public int? ActiveMapProviderType { get; set; }
    public string MapOverlayState { get; set; }
    }
}
