/*
 * Bundles a list of ViewLevel entries with a separate list of elevation and external ID pairs,
 * both exchanged as plain data. LevelMapping only holds the two lists, and
 * ResponseLevelsElevationMapping is one entry of the second. Nothing here checks that a mapping's
 * ExternalID matches a level in Levels.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class LevelMapping
    {

        /// <summary>
        /// Both lists start null because no constructor creates them, so readers must check for
        /// null before iterating.
        /// </summary>
        private System.Collections.Generic.List<ViewLevel> levelsField;
        private System.Collections.Generic.List<ResponseLevelsElevationMapping> elevationMappingsField;

        public System.Collections.Generic.List<ViewLevel> Levels
        {
            get
            {
                return this.levelsField;
            }
            set
            {
                this.levelsField = value;
            }
        }

        public System.Collections.Generic.List<ResponseLevelsElevationMapping> ElevationMappings
        {
            get
            {
                return this.elevationMappingsField;
            }
            set
            {
                this.elevationMappingsField = value;
            }
        }
    }


    /// <summary>
    /// Pairs an elevation with an external ID string, and stores both exactly as given.
    /// </summary>
    public class ResponseLevelsElevationMapping
    {
        /// <summary>
        /// Not nullable, so an entry always has a number, which is 0 if it was never set.
        /// </summary>
        private double elevationField;
        private string externalIDField;

        public double Elevation
        {
            get
            {
                return this.elevationField;
            }
            set
            {
                this.elevationField = value;
            }
        }

        public string ExternalID
        {
            get
            {
                return this.externalIDField;
            }
            set
            {
                this.externalIDField = value;
            }
        }
    }
}
