/*
 * Stores the parts of a view location as a flat set of get/set properties, each backed by its own
 * private field. No member computes, checks or links one value to another, so any mix of set and
 * unset values can be held, and callers alone decide what is consistent.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad
{
    /// <summary>
    /// Every field starts at its default: strings and lists are null unless a caller assigns them,
    /// and the nullable numbers and ids start as null rather than zero.
    /// </summary>
    internal class ViewLocationState
    {
        private ViewStateData viewState;
        /// <summary>
        /// Nullable so that an unset building base stays null and is not confused with id 0; the
        /// same holds for drawingId, zoomLevel and the other nullable fields.
        /// </summary>
        private int? buildingBaseId;
        private string drawingExternalId;
        private int? drawingId;
        private string levelExternalId;
        private Point2D view2;
        private Point3D view3;
        private Point3D dir3;
        private Point3D click3;
        private Point2D latLon;
        private double? zoomLevel;

        /// <summary>
        /// These three lists have no initializer, so readers must handle null as well as an empty
        /// list.
        /// </summary>
        private List<string> selectedElementUniqueIds;
        private List<string> peelData;
        private List<double> clippingData;

        private EntityId? captureItemId;
        private string filterDescriptor;
        private List<int> workPackageFilterIds;
        private MeasurementPlane measurePlane;
        private string measurements;
        private string viewPortExternalId;
        private List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueIntString> pointCloudViewCaptureGroupIds;
        private EntityId? activeCustomMapProviderId;
        private int? activeMapProviderType;
        private string mapOverlayState;

        public ViewStateData ViewState
        {
            get { return this.viewState; }
            set { this.viewState = value; }
        }
        public int? BuildingBaseId
        {
            get { return this.buildingBaseId; }
            set { this.buildingBaseId = value; }
        }
        public string DrawingExternalId
        {
            get { return this.drawingExternalId; }
            set { this.drawingExternalId = value; }
        }
        public int? DrawingId
        {
            get { return this.drawingId; }
            set { this.drawingId = value; }
        }
        public string LevelExternalId
        {
            get { return this.levelExternalId; }
            set { this.levelExternalId = value; }
        }
        public Point2D View2
        {
            get { return this.view2; }
            set { this.view2 = value; }
        }
        public Point3D View3
        {
            get { return this.view3; }
            set { this.view3 = value; }
        }
        public Point3D Dir3
        {
            get { return this.dir3; }
            set { this.dir3 = value; }
        }
        public Point3D Click3
        {
            get { return this.click3; }
            set { this.click3 = value; }
        }
        public Point2D LatLon
        {
            get { return this.latLon; }
            set { this.latLon = value; }
        }
        /// <summary>
        /// No range is enforced; any double, including a negative value or NaN, is stored as given.
        /// </summary>
        public double? ZoomLevel
        {
            get { return this.zoomLevel; }
            set { this.zoomLevel = value; }
        }
        /// <summary>
        /// The getter and setter hand out and store the list reference itself, so a caller that
        /// adds to the returned list changes this object's state without calling the setter.
        /// </summary>
        public List<string> SelectedElementUniqueIDs
        {
            get { return this.selectedElementUniqueIds; }
            set { this.selectedElementUniqueIds = value; }
        }
        public List<string> PeelData
        {
            get { return this.peelData; }
            set { this.peelData = value; }
        }
        /// <summary>
        /// Values are kept in whatever order and count the caller supplies; nothing checks the
        /// length.
        /// </summary>
        public List<double> ClippingData
        {
            get { return this.clippingData; }
            set { this.clippingData = value; }
        }
        public EntityId? CaptureItemId
        {
            get { return this.captureItemId; }
            set { this.captureItemId = value; }
        }
        public string FilterDescriptor
        {
            get { return this.filterDescriptor; }
            set { this.filterDescriptor = value; }
        }
        public List<int> WorkPackageFilterIDs
        {
            get { return this.workPackageFilterIds; }
            set { this.workPackageFilterIds = value; }
        }
        public MeasurementPlane MeasurePlane
        {
            get { return this.measurePlane; }
            set { this.measurePlane = value; }
        }
        /// <summary>
        /// Kept as one opaque string; this class neither parses nor validates its content.
        /// </summary>
        public string Measurements
        {
            get { return this.measurements; }
            set { this.measurements = value; }
        }
        public string ViewPortExternalId
        {
            get { return this.viewPortExternalId; }
            set { this.viewPortExternalId = value; }
        }
        /// <summary>
        /// Holds the caller's list reference directly, as the other list properties do, so one list
        /// shared between instances shares its changes.
        /// </summary>
        public List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueIntString> PointCloudViewCaptureGroupIds
        {
            get { return this.pointCloudViewCaptureGroupIds; }
            set { this.pointCloudViewCaptureGroupIds = value; }
        }
        public EntityId? ActiveCustomMapProviderId
        {
            get { return this.activeCustomMapProviderId; }
            set { this.activeCustomMapProviderId = value; }
        }
        public int? ActiveMapProviderType
        {
            get { return this.activeMapProviderType; }
            set { this.activeMapProviderType = value; }
        }
        public string MapOverlayState
        {
            get { return this.mapOverlayState; }
            set { this.mapOverlayState = value; }
        }
    }
}
