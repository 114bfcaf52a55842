/*
 * Describes one CAD file for upload as an ICadFileInfo: names, GUIDs, building model links, box
 * data, properties, room export setting, asset kind, sheet number and preview selections. Most
 * members are plain get/set holders. The helpers look up a property by definition id, sort the
 * asset kind into drawing or model, and create external ids for drawings.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    public class PluginWeb_File : ICadFileInfo
    {
        private string m_NativeCadName;
        /// <summary>
        /// Starts empty rather than null, unlike Title and the other string fields, which stay null
        /// until set.
        /// </summary>
        private string m_ExistingBimTitle = string.Empty;
        private string m_Title;
        private string m_FileName;
        private string m_SourceModelGuid;
        private string m_NativeFileGuid;
        private int m_BuildingModelId;
        private string m_BuildingModelExternalId;
        private string m_ParentGuid;
        /// <summary>
        /// BoxData and Properties start as new objects, so GetPropertyIfExists can search
        /// Properties on a new instance; PreviewSelections has no initializer and starts null.
        /// </summary>
        private PluginWeb_BoxData m_BoxData = new PluginWeb_BoxData();
        private List<PluginWeb_Property> m_Properties = new List<PluginWeb_Property>();
        private KeyValueBooleanNumber m_RoomsExport;
        private DocumentKind m_FileAssetType;
        private string m_SheetNumber;
        private string m_LastUpload;
        private string m_IFCConfiguration;
        private List<PluginWeb_PreviewSelection> m_PreviewSelections;

        public string NativeCadName
        {
            get { return this.m_NativeCadName; }
            set { this.m_NativeCadName = value; }
        }

        public string ExistingBimTitle
        {
            get { return this.m_ExistingBimTitle; }
            set { this.m_ExistingBimTitle = value; }
        }

        public string Title
        {
            get { return this.m_Title; }
            set { this.m_Title = value; }
        }
        public string FileName
        {
            get { return this.m_FileName; }
            set { this.m_FileName = value; }
        }
        public string SourceModelGuid
        {
            get { return this.m_SourceModelGuid; }
            set { this.m_SourceModelGuid = value; }
        }
        public string NativeFileGuid
        {
            get { return this.m_NativeFileGuid; }
            set { this.m_NativeFileGuid = value; }
        }
        public int BuildingModelId
        {
            get { return this.m_BuildingModelId; }
            set { this.m_BuildingModelId = value; }
        }
        public string BuildingModelExternalId
        {
            get { return this.m_BuildingModelExternalId; }
            set { this.m_BuildingModelExternalId = value; }
        }
        public string ParentGuid
        {
            get { return this.m_ParentGuid; }
            set { this.m_ParentGuid = value; }
        }
        public PluginWeb_BoxData BoxData
        {
            get { return this.m_BoxData; }
            set { this.m_BoxData = value; }
        }
        public List<PluginWeb_Property> Properties
        {
            get { return this.m_Properties; }
            set { this.m_Properties = value; }
        }
        public KeyValueBooleanNumber RoomsExport
        {
            get { return this.m_RoomsExport; }
            set { this.m_RoomsExport = value; }
        }
        public DocumentKind FileAssetType
        {
            get { return this.m_FileAssetType; }
            set { this.m_FileAssetType = value; }
        }

        public string SheetNumber
        {
            get { return this.m_SheetNumber; }
            set { this.m_SheetNumber = value; }
        }

        public string LastUpload
        {
            get { return this.m_LastUpload; }
            set { this.m_LastUpload = value; }
        }
        
        public string IFCConfiguration
        {
            get { return this.m_IFCConfiguration; }
            set { this.m_IFCConfiguration = value; }
        }

        public List<PluginWeb_PreviewSelection> PreviewSelections
        {
            get { return this.m_PreviewSelections; }
            set { this.m_PreviewSelections = value; }
        }

        /// <summary>
        /// Compares definition ids as long values and returns the first matching property, or null
        /// when none matches. It throws if Properties has been set to null.
        /// </summary>
        public PluginWeb_Property GetPropertyIfExists(LongKey propertyMasterId)
        {
            return this.Properties.Find(a => (long)a.PropertyDefinitionMasterID == (long)propertyMasterId);
        }

        /// <summary>
        /// Drawing and View count as drawings, and Model and IFC count as models. Any other
        /// DocumentKind makes both IsDrawing and IsModel return false.
        /// </summary>
        public bool IsDrawing()
        {
            return FileAssetType == DocumentKind.Drawing || FileAssetType == DocumentKind.View;
        }
        public bool IsModel()
        {
            return FileAssetType == DocumentKind.Model || FileAssetType == DocumentKind.IFC;
        }

        /// <summary>
        /// In an admin project each call returns a new random GUID, so the result differs between
        /// calls with the same inputs. Otherwise the id comes from HashHelper.HashIfNeeded on the
        /// native file GUID and the building model external id, with null as the third argument.
        /// </summary>
        public static string GenerateDrawingExternalId(string nativeFileGuid, string buildingModelExternalId)
        {
            if (SessionManager.IsAdminProject())
            {
                return Guid.NewGuid().ToString();
            }
            return HashHelper.HashIfNeeded(nativeFileGuid, buildingModelExternalId, null);
        }
    }
}
