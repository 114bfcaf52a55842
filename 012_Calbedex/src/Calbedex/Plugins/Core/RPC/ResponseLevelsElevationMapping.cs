using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Links an elevation to a level ExternalID. Matching on an exact double value breaks if
    /// elevations are rounded differently on each side.
    /// </summary>
    public class ResponseLevelsElevationMapping
    {
        private double m_Elevation;
        private string m_ExternalID;

        public double Elevation
        {
            get { return m_Elevation; }
            set { m_Elevation = value; }
        }
        public string ExternalID
        {
            get { return m_ExternalID; }
            set { m_ExternalID = value; }
        }
    }
}
