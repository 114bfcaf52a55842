/*
 * Pairs a list of ViewLevel entries with a list of elevation mappings; both lists are stored by
 * reference and are null until assigned.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
	public class LevelMapping
	{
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
