/*
 * Groups one ViewBuildingModel with three lists, two of ViewFragment and one of ViewRoom, as a
 * settable data object.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class DrawingExportSettings
    {
        private ViewBuildingModel buildingModelField;
        /// <summary>
        /// Sheets and Views share the ViewFragment element type, so only the property a fragment
        /// sits in tells the two apart. All three lists are null until assigned.
        /// </summary>
        private List<ViewFragment> sheetsField;
        private List<ViewFragment> viewsField;
        private List<ViewRoom> roomsField;
        public ViewBuildingModel BuildingModel
        {
            get
            {
                return this.buildingModelField;
            }
            set
            {
                this.buildingModelField = value;
            }
        }
        public List<ViewFragment> Sheets
        {
            get
            {
                return this.sheetsField;
            }
            set
            {
                this.sheetsField = value;
            }
        }
        public List<ViewFragment> Views
        {
            get
            {
                return this.viewsField;
            }
            set
            {
                this.viewsField = value;
            }
        }
        /// <summary>
        /// Marked not required, so a serializer that honors DataMember may leave Rooms null when a
        /// payload omits it; readers should check for null before iterating.
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<ViewRoom> Rooms
        {
            get
            {
                return this.roomsField;
            }
            set
            {
                this.roomsField = value;
            }
        }
    }
}
