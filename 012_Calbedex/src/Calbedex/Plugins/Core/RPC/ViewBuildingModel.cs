using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// A model file in a building. BuildingID refers to ViewBuilding.BuildingID.
    /// </summary>
    public class ViewBuildingModel
    {
        private int m_ID;
        private int m_BuildingID;
        private string m_Name;
        private string m_ExternalID;
        private bool m_Surroundings;
        private string m_FileName;
        /// <summary>
        /// This is nullable, so a model that has not been uploaded can carry no date.
        /// ViewFragment.UploadedDate, by contrast, is never null.
        /// </summary>
        private DateTime? m_UploadedDate;
        private ViewFragment m_ViewFragment;
        private FileTypeEnum m_FileType;

        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }
        public int BuildingID
        {
            get { return m_BuildingID; }
            set { m_BuildingID = value; }
        }
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        public string ExternalID
        {
            get { return m_ExternalID; }
            set { m_ExternalID = value; }
        }
        public bool Surroundings
        {
            get { return m_Surroundings; }
            set { m_Surroundings = value; }
        }
        /// <summary>
        /// An optional member, null when it is absent.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }
        [DataMember(IsRequired = false)]
        public DateTime? UploadedDate
        {
            get { return m_UploadedDate; }
            set { m_UploadedDate = value; }
        }
        /// <summary>
        /// The property name differs from the field name, and serialisation uses the property name
        /// MainUpload.
        /// </summary>
        public ViewFragment MainUpload
        {
            get { return m_ViewFragment; }
            set { m_ViewFragment = value; }
        }
        /// <summary>
        /// If this is omitted, it falls back to the enum's zero value.
        /// </summary>
        [DataMember(IsRequired = false)]
        public FileTypeEnum FileType
        {
            get { return m_FileType; }
            set { m_FileType = value; }
        }
    }
}
