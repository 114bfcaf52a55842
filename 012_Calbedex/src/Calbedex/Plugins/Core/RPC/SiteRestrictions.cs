using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Site limits reported by the server. The Max and Used pairs are stored as received, and
    /// nothing here checks that Used is no greater than Max.
    /// </summary>
    public class SiteRestrictions
    {
        private int m_MaxBuildingPolygons;
        private int m_UsedBuildingPolygons;
        private int m_MaxDrawings;
        private int m_UsedDrawings;
        private bool m_HasElements;
        private bool m_Surroundings;
        private bool m_LevelsAllowed;

        public int MaxBuildingPolygons
        {
            get { return m_MaxBuildingPolygons; }
            set { m_MaxBuildingPolygons = value; }
        }
        public int UsedBuildingPolygons
        {
            get { return m_UsedBuildingPolygons; }
            set { m_UsedBuildingPolygons = value; }
        }
        public int MaxDrawings
        {
            get { return m_MaxDrawings; }
            set { m_MaxDrawings = value; }
        }
        public int UsedDrawings
        {
            get { return m_UsedDrawings; }
            set { m_UsedDrawings = value; }
        }
        public bool HasElements
        {
            get { return m_HasElements; }
            set { m_HasElements = value; }
        }
        public bool Surroundings
        {
            get { return m_Surroundings; }
            set { m_Surroundings = value; }
        }
        /// <summary>
        /// If this is omitted, it reads as false, meaning levels are not allowed.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool LevelsAllowed
        {
            get { return m_LevelsAllowed; }
            set { m_LevelsAllowed = value; }
        }
    }
}
