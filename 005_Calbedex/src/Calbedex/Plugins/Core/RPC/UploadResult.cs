/*
 * Holds the outcome of an upload: the base ID and model ID of a building model, plus a list of
 * UploadResultDrawingInfo entries. Each entry pairs an external ID string with an integer ID, so a
 * reader can match drawings by their external ID.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class UploadResult
    {

        private int buildingModelBaseIDField;
        private int buildingModelIDField;
        /// <summary>
        /// Null until set, because no constructor allocates the list.
        /// </summary>
        private System.Collections.Generic.List<UploadResultDrawingInfo> drawingsField;

        public int BuildingModelBaseID
        {
            get
            {
                return this.buildingModelBaseIDField;
            }
            set
            {
                this.buildingModelBaseIDField = value;
            }
        }

        public int BuildingModelID
        {
            get
            {
                return this.buildingModelIDField;
            }
            set
            {
                this.buildingModelIDField = value;
            }
        }

        public System.Collections.Generic.List<UploadResultDrawingInfo> Drawings
        {
            get
            {
                return this.drawingsField;
            }
            set
            {
                this.drawingsField = value;
            }
        }
    }

    /// <summary>
    /// A single drawing entry; ID reads 0 and ExternalID reads null until they are assigned.
    /// </summary>
    public class UploadResultDrawingInfo
    {
        private string externalIDField;
        private int idField;

        public string ExternalID
        {
            get
            {
                return this.externalIDField;
            }
            set
            {
                this.externalIDField = value;
            }
        }

        public int ID
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }
    }
}
