/*
 * Captures a viewer's state as data. It holds a ViewStateEnum mode plus optional building,
 * drawing, level and viewport references. It also holds 2D and 3D positions, zoom, selection, peel
 * and clipping lists, filters, a measurement plane and text, point-cloud group pairs and map
 * provider settings. Every property is a plain accessor over its own field, and no rule ties one
 * field to another, so the class does not enforce which fields go with which ViewState. Anything
 * unset keeps its default: null for strings, lists and Nullable fields, and the enum's zero value
 * for ViewState.
 */
namespace Calbedex.Plugins.Core.RPC {
    using System;
    using System.ServiceModel;
    using System.Collections.Generic;
    
    
    public class ViewLocationState {
        
        /// <summary>
        /// A state object created without assigning this holds the zero value of ViewStateEnum.
        /// </summary>
        private ViewStateEnum viewStateField;
        
        /// <summary>
        /// Null means no value was assigned, which is distinct from an ID of 0. DrawingID below
        /// works the same way.
        /// </summary>
        private System.Nullable<int> buildingBaseIDField;
        
        /// <summary>
        /// A drawing can be referenced both by this string and by the numeric DrawingID. The class
        /// stores the two separately and never checks that they agree.
        /// </summary>
        private string drawingExternalIDField;
        
        private System.Nullable<int> drawingIDField;
        
        private string levelExternalIDField;
        
        /// <summary>
        /// View2 and View3 are separate fields, so assigning one neither clears nor updates the
        /// other.
        /// </summary>
        private DoubleTwo view2Field;
        
        private DoubleThree view3Field;
        
        /// <summary>
        /// Dir3 and Click3 share the DoubleThree type with View3, but each is an independent field
        /// that must be set on its own.
        /// </summary>
        private DoubleThree dir3Field;

        private DoubleThree click3Field;

        private DoubleTwo latLonField;

        /// <summary>
        /// Nullable, so an unset zoom can be told apart from a zoom of 0.0.
        /// </summary>
        private System.Nullable<double> zoomLevelField;
        
        /// <summary>
        /// This getter and the getters of the lists below return the stored reference itself, so a
        /// caller that edits the list edits this state. Each list stays null until assigned.
        /// </summary>
        private System.Collections.Generic.List<string> selectedElementUniqueIDsField;
        
        private System.Collections.Generic.List<string> peelDataField;
        
        /// <summary>
        /// A flat list of doubles with no length or grouping imposed here, so any structure depends
        /// on the code that fills and reads it.
        /// </summary>
        private System.Collections.Generic.List<double> clippingDataField;
        
        /// <summary>
        /// Uses the same aix type as ActiveCustomMapProviderID. It is null when no capture item is
        /// set.
        /// </summary>
        private System.Nullable<aix> captureItemIDField;
        
        /// <summary>
        /// Free-form text that this class neither parses nor checks.
        /// </summary>
        private string filterDescriptorField;
        
        private System.Collections.Generic.List<int> workPackageFilterIDsField;

        /// <summary>
        /// Held apart from the Measurements string, and the two are assigned independently.
        /// </summary>
        private DoubleFour measurePlaneField;

        private string measurementsField;
        
        private string viewPortExternalIDField;
        
        /// <summary>
        /// A list of int-string pairs. Its property is named with a lower-case first letter, unlike
        /// its neighbours, and serializers that map by member name will use that spelling.
        /// </summary>
        private System.Collections.Generic.List<KeyValueSharedIntString> pointCloudViewCaptureGroupIDsField;
        
        /// <summary>
        /// A custom provider is held as an aix ID, while ActiveMapProviderType is a plain Nullable
        /// int rather than an enum. Any int is therefore accepted, and both fields may be set at
        /// once.
        /// </summary>
        private System.Nullable<aix> activeCustomMapProviderIDField;

        private System.Nullable<int> activeMapProviderTypeField;

        /// <summary>
        /// Kept as an opaque string that nothing in this class interprets.
        /// </summary>
        private string mapOverlayStateField;

        public ViewStateEnum ViewState {
            get {
                return this.viewStateField;
            }
            set {
                this.viewStateField = value;
            }
        }
        
        public System.Nullable<int> BuildingBaseID {
            get {
                return this.buildingBaseIDField;
            }
            set {
                this.buildingBaseIDField = value;
            }
        }
        
        public string DrawingExternalID {
            get {
                return this.drawingExternalIDField;
            }
            set {
                this.drawingExternalIDField = value;
            }
        }
        
        public System.Nullable<int> DrawingID {
            get {
                return this.drawingIDField;
            }
            set {
                this.drawingIDField = value;
            }
        }

        public string LevelExternalID {
            get {
                return this.levelExternalIDField;
            }
            set {
                this.levelExternalIDField = value;
            }
        }
        
        public DoubleTwo View2 {
            get {
                return this.view2Field;
            }
            set {
                this.view2Field = value;
            }
        }

        public DoubleThree View3 {
            get {
                return this.view3Field;
            }
            set {
                this.view3Field = value;
            }
        }

        public DoubleThree Dir3 {
            get {
                return this.dir3Field;
            }
            set {
                this.dir3Field = value;
            }
        }
        
        public DoubleThree Click3 {
            get {
                return this.click3Field;
            }
            set {
                this.click3Field = value;
            }
        }

        public DoubleTwo LatLon {
            get {
                return this.latLonField;
            }
            set {
                this.latLonField = value;
            }
        }

        public System.Nullable<double> ZoomLevel {
            get {
                return this.zoomLevelField;
            }
            set {
                this.zoomLevelField = value;
            }
        }
        
        public System.Collections.Generic.List<string> SelectedElementUniqueIDs {
            get {
                return this.selectedElementUniqueIDsField;
            }
            set {
                this.selectedElementUniqueIDsField = value;
            }
        }
        
        public System.Collections.Generic.List<string> PeelData {
            get {
                return this.peelDataField;
            }
            set {
                this.peelDataField = value;
            }
        }
        
        public System.Collections.Generic.List<double> ClippingData {
            get {
                return this.clippingDataField;
            }
            set {
                this.clippingDataField = value;
            }
        }
        
        public System.Nullable<aix> CaptureItemID {
            get {
                return this.captureItemIDField;
            }
            set {
                this.captureItemIDField = value;
            }
        }

        public string FilterDescriptor {
            get {
                return this.filterDescriptorField;
            }
            set {
                this.filterDescriptorField = value;
            }
        }
        
        public System.Collections.Generic.List<int> WorkPackageFilterIDs {
            get {
                return this.workPackageFilterIDsField;
            }
            set {
                this.workPackageFilterIDsField = value;
            }
        }

        public DoubleFour MeasurePlane {
            get {
                return this.measurePlaneField;
            }
            set {
                this.measurePlaneField = value;
            }
        }

        public string Measurements {
            get {
                return this.measurementsField;
            }
            set {
                this.measurementsField = value;
            }
        }
        
        public string ViewPortExternalID {
            get {
                return this.viewPortExternalIDField;
            }
            set {
                this.viewPortExternalIDField = value;
            }
        }

        public System.Collections.Generic.List<KeyValueSharedIntString> pointCloudViewCaptureGroupIDs {
            get {
                return this.pointCloudViewCaptureGroupIDsField;
            }
            set {
                this.pointCloudViewCaptureGroupIDsField = value;
            }
        }
        
        public System.Nullable<aix> ActiveCustomMapProviderID {
            get {
                return this.activeCustomMapProviderIDField;
            }
            set {
                this.activeCustomMapProviderIDField = value;
            }
        }

        public System.Nullable<int> ActiveMapProviderType {
            get {
                return this.activeMapProviderTypeField;
            }
            set {
                this.activeMapProviderTypeField = value;
            }
        }

        public string MapOverlayState {
            get {
                return this.mapOverlayStateField;
            }
            set {
                this.mapOverlayStateField = value;
            }
        }
    }
}
