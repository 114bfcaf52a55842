using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;

namespace Calbedex.Plugins.Core.RPC
{
    public class ViewCaptureGroup
    {
        private int m_ID;
        private string m_Name;

        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
    }
}
