/*
 * Carries one building level's data across the RPC layer as a plain bag of get/set properties over
 * private fields. Nothing is validated, computed or cross-checked, so every value reads back
 * exactly as it was last assigned.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;

namespace Calbedex.Plugins.Core.RPC
{
    public class LevelInfo
    {
        private string m_ExternalID;
        private string m_Name;
        private double m_Elevation;
        private bool m_Has3D;
        private string m_DefaultDrawingExternalID;
        private LevelUserTypeEnum m_LevelUserType;

        public string ExternalID
        {
            get { return m_ExternalID; }
            set { m_ExternalID = value; }
        }
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        public double Elevation
        {
            get { return m_Elevation; }
            set { m_Elevation = value; }
        }
        public bool Has3D
        {
            get { return m_Has3D; }
            set { m_Has3D = value; }
        }
        /// <summary>
        /// Marked optional for data-contract serialization; if it is never assigned, the backing
        /// field stays null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string DefaultDrawingExternalID
        {
            get { return m_DefaultDrawingExternalID; }
            set { m_DefaultDrawingExternalID = value; }
        }
        /// <summary>
        /// Also optional; if it is never assigned, UserType holds the enum's default value.
        /// </summary>
        [DataMember(IsRequired = false)]
        public LevelUserTypeEnum UserType
        {
            get { return m_LevelUserType; }
            set { m_LevelUserType = value; }
        }
    }
}
