using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// IDs the server returns after an upload. Drawings pairs each sent ExternalID with the ID the
    /// server assigned to it.
    /// </summary>
    public class UploadResult
    {
        int m_BuildingModelBaseID;
        int m_BuildingModelID;
        /// <summary>
        /// This stays null, not empty, unless the response or the caller sets it.
        /// </summary>
        List<UploadResultDrawingInfo> m_Drawings;

        public int BuildingModelBaseID
        {
            get { return m_BuildingModelBaseID; }
            set { m_BuildingModelBaseID = value; }
        }
        public int BuildingModelID
        {
            get { return m_BuildingModelID; }
            set { m_BuildingModelID = value; }
        }
        public List<UploadResultDrawingInfo> Drawings
        {
            get { return m_Drawings; }
            set { m_Drawings = value; }
        }
    }
}
