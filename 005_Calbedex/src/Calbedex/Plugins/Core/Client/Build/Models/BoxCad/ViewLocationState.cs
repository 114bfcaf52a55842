/*
 * Holds the location, direction, selection, filter, clipping, measurement and map settings for one
 * view of a BoxCad model. It is a plain bag of settable properties with no logic or validation of
 * its own.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad
{
    // Parameters to instruct Web UI on how to display the models view from BoxCad.
    internal class ViewLocationState
    {
        public  BoxViewState  ViewState { get; set; }
        /// <summary>
        /// Nullable ids and values here and below stay null until assigned, so readers must treat
        /// null as "not set" rather than as zero.
        /// </summary>
        public  int?          BuildingBaseId { get; set; }
        public  string        DrawingExternalId { get; set; }
        public  int?          DrawingId { get; set; }
        public  string        LevelExternalId { get; set; }
        public  BoxLatLong    View2 { get; set; }
        public  BoxPoint3     View3 { get; set; }
        public  BoxPoint3     Dir3 { get; set; }
        public  BoxPoint3     Click3 { get; set; }
        public  BoxLatLong    LatLon { get; set; }
        public  double?       ZoomLevel { get; set; }
        /// <summary>
        /// The class creates none of its lists, so each one stays null until a caller assigns it
        /// and must be checked before items are added.
        /// </summary>
        public  List<string>  SelectedElementUniqueIDs { get; set; }
        public  List<string>  PeelData { get; set; }
        public  List<double>  ClippingData { get; set; }
        public  BoxId?        CaptureItemId { get; set; }
        public  string        FilterDescriptor { get; set; }
        public  List<int>     WorkPackageFilterIDs { get; set; }
        public  MeasurePlane  MeasurePlane { get; set; }
        public  string        Measurements { get; set; }
        public  string        ViewPortExternalId { get; set; }
        public  List<KeyValueIntString> PointCloudViewCaptureGroupIds { get; set; }
        public  BoxId?        ActiveCustomMapProviderId { get; set; }
        public  int?          ActiveMapProviderType { get; set; }
        public  string        MapOverlayState { get; set; }

    }
}
