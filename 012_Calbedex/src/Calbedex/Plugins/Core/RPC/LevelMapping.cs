using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Pairs the level list with elevation-to-ExternalID mappings. Both lists can be null until
    /// they are assigned.
    /// </summary>
    public class LevelMapping
    {
        private List<ViewLevel> m_Levels;
        private List<ResponseLevelsElevationMapping> m_ElevationMappings;

        public List<ViewLevel> Levels
        {
            get { return m_Levels; }
            set { m_Levels = value; }
        }
        public List<ResponseLevelsElevationMapping> ElevationMappings
        {
            get { return m_ElevationMappings; }
            set { m_ElevationMappings = value; }
        }
    }
}
