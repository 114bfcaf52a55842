/*
 * Pairs a list of ViewLevel entries with a list of elevation mappings as two independent
 * read/write properties.
 */
namespace Calbedex.Plugins.Core.RPC
{
    using System.Collections.Generic;

    public class LevelMapping
    {
        /// <summary>
        /// Both lists are null until assigned, and nothing here matches entries across the two, so
        /// readers should check each for null.
        /// </summary>
        private List<ViewLevel> levels;
        private List<ResponseLevelsElevationMapping> elevationMappings;

        public List<ViewLevel> Levels
        {
            get
            {
                return this.levels;
            }
            set
            {
                this.levels = value;
            }
        }

        public List<ResponseLevelsElevationMapping> ElevationMappings
        {
            get
            {
                return this.elevationMappings;
            }
            set
            {
                this.elevationMappings = value;
            }
        }
    }
}
