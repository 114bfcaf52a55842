/*
 * Links one elevation value to an external ID string, and holds the pair without checking either
 * value.
 */
namespace Calbedex.Plugins.Core.RPC
{
	public class ResponseLevelsElevationMapping
	{
		private double elevation;

		private string externalID;

		public double Elevation
		{
			get
			{
				return this.elevation;
			}
			set
			{
				this.elevation = value;
			}
		}

		public string ExternalID
		{
			get
			{
				return this.externalID;
			}
			set
			{
				this.externalID = value;
			}
		}
	}
}
