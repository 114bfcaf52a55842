using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// A building as listed by the service. CachePath refers to local storage and is not a server
    /// value.
    /// </summary>
    public class ViewBuilding
    {
        private int m_BuildingID;
        private int m_BaseID;
        private string m_Name;
        private string m_CachePath;
        private string m_Tag;

        public int BuildingID
        {
            get { return m_BuildingID; }
            set { m_BuildingID = value; }
        }
        public int BaseID
        {
            get { return m_BaseID; }
            set { m_BaseID = value; }
        }
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        public string CachePath
        {
            get { return m_CachePath; }
            set { m_CachePath = value; }
        }
        /// <summary>
        /// An optional member; it stays null when it is absent.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }
    }
}
