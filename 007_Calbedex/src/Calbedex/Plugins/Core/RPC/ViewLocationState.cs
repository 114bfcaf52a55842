/*
 * Plain data holder for a view location state: a view-state enum plus optional IDs, 2D and 3D
 * vectors, zoom, selection, filter and map settings; nothing is checked or initialized, so unset
 * references and nullable values stay null.
 */
using System.Collections.Generic;
namespace Calbedex.Plugins.Core.RPC
{
    public class ViewLocationState
    {
        /// <summary>
        /// Not nullable, so when unset it holds the enum's zero value rather than null.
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
        /// <summary>
        /// Flat list of doubles whose count and layout are not checked here.
        /// </summary>
        public List<double> ClippingData { get; set; }
        public ulong? CaptureItemID { get; set; }
        public string FilterDescriptor { get; set; }
        public List<int> WorkPackageFilterIDs { get; set; }
        public DoubleFour MeasurePlane { get; set; }
        public string Measurements { get; set; }
        public string ViewPortExternalID { get; set; }
        public List<KeyValueSharedIntString> pointCloudViewCaptureGroupIDs { get; set; }
        public ulong? ActiveCustomMapProviderID { get; set; }
        public int? ActiveMapProviderType { get; set; }
        public string MapOverlayState { get; set; }
    }
}
