using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// One uploaded file of a model, either the main file or an extra sheet or drawing file.
    /// </summary>
    public class ViewFragment
    {
        private string m_FileName;
        private string m_ExternalID;
        private string m_GeometrySelection;
        private string m_BoudningVolume;
        /// <summary>
        /// A non-nullable DateTime, so an absent value reads as DateTime.MinValue rather than null.
        /// </summary>
        private DateTime m_UploadedDate;
        private bool m_IsMainFile;
        private string m_PackagePath;
        private string m_SheetName;
        private string m_DrawingExternalID;

        public string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }
        public string ExternalID
        {
            get { return m_ExternalID; }
            set { m_ExternalID = value; }
        }
        public string GeometrySelection
        {
            get { return m_GeometrySelection; }
            set { m_GeometrySelection = value; }
        }
        public string BoundingVolume
        {
            get { return m_BoudningVolume; }
            set { m_BoudningVolume = value; }
        }
        public DateTime UploadedDate
        {
            get { return m_UploadedDate; }
            set { m_UploadedDate = value; }
        }
        /// <summary>
        /// Separates the main model file from secondary fragments that belong to it.
        /// </summary>
        public bool IsMainFile
        {
            get { return m_IsMainFile; }
            set { m_IsMainFile = value; }
        }
        public string PackagePath
        {
            get { return m_PackagePath; }
            set { m_PackagePath = value; }
        }
        public string SheetName
        {
            get { return m_SheetName; }
            set { m_SheetName = value; }
        }
        /// <summary>
        /// Points to a drawing's ExternalID and can be null for fragments that are not drawings.
        /// </summary>
        public string DrawingExternalID
        {
            get { return m_DrawingExternalID; }
            set { m_DrawingExternalID = value; }
        }
    }
}
