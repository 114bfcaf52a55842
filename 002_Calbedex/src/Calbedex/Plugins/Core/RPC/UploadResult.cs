/*
 * Holds the two numeric IDs and the per-drawing results returned for an upload, each as a plain
 * read/write property.
 */
namespace Calbedex.Plugins.Core.RPC
{
    using System.Collections.Generic;

    public class UploadResult
    {
        /// <summary>
        /// Both IDs read as 0 until assigned.
        /// </summary>
        private int buildingModelBaseID;
        private int buildingModelID;
        /// <summary>
        /// Null until assigned; otherwise holds the caller's list reference, so later changes to
        /// that list show here.
        /// </summary>
        private List<UploadResultDrawingInfo> drawings;

        public int BuildingModelBaseID
        {
            get
            {
                return this.buildingModelBaseID;
            }
            set
            {
                this.buildingModelBaseID = value;
            }
        }

        public int BuildingModelID
        {
            get
            {
                return this.buildingModelID;
            }
            set
            {
                this.buildingModelID = value;
            }
        }

        public List<UploadResultDrawingInfo> Drawings
        {
            get
            {
                return this.drawings;
            }
            set
            {
                this.drawings = value;
            }
        }
    }
}
