/*
 * Holds an FM building's ids and descriptive text, filled from FmBuildingInfo by the From factory;
 * the linked BIM building is a separate property that the factory leaves null.
 */
using Calbedex.Plugins.Core.RPC;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_FMBuilding
    {
        private int m_MasterId;
        /// <summary>
        /// The field is nullable, but From always stores a number because a missing source value
        /// becomes 0. After From, a caller cannot tell a missing base id from an id of 0.
        /// </summary>
        private int? m_BaseId;
        private string m_Name;
        private string m_Location;
        private string m_Estate;
        private string m_Address;
        private PluginWeb_Building m_BIMBuilding;

        public int MasterId
        {
            get { return this.m_MasterId; }
            set { this.m_MasterId = value; }
        }
        public int? BimBuildingBaseId
        {
            get { return this.m_BaseId; }
            set { this.m_BaseId = value; }
        }

        public string Name
        {
            get { return this.m_Name; }
            set { this.m_Name = value; }
        }
        public string Location
        {
            get { return this.m_Location; }
            set { this.m_Location = value; }
        }
        public string Estate
        {
            get { return this.m_Estate; }
            set { this.m_Estate = value; }
        }
        public string Address
        {
            get { return this.m_Address; }
            set { this.m_Address = value; }
        }
        public PluginWeb_Building BIMBuilding {
            get { return this.m_BIMBuilding; }
            set { this.m_BIMBuilding = value; }
        }

        /// <summary>
        /// Copies the scalar fields one by one into a new object; BIMBuilding is not assigned here
        /// and stays null until a caller sets it.
        /// </summary>
        public static PluginWeb_FMBuilding From(FmBuildingInfo fmBuilding) {
            var eine = new PluginWeb_FMBuilding();
            eine.MasterId = fmBuilding.MasterId;
            eine.BimBuildingBaseId = fmBuilding.BimBuildingBaseId ?? 0;
            eine.Name = fmBuilding.Name;
            eine.Location = fmBuilding.Location;
            eine.Estate = fmBuilding.Estate;
            eine.Address = fmBuilding.Address;
            return eine;
        }
    }
}
