using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Maps a client ExternalID to a server ID for one uploaded drawing.
    /// </summary>
    public class UploadResultDrawingInfo
    {
        private string m_ExternalID;
        private int m_ID;
        public string ExternalID
        {
            get { return m_ExternalID; }
            set { m_ExternalID = value; }
        }
        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }
    }
}
