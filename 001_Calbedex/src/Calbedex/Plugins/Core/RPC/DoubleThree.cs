/*
 * Holds three mutable doubles, X, Y and Z. Each starts at 0.0 and is stored exactly as set, with
 * no range or NaN check.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class DoubleThree
	{
		private double x;
		private double y;
		private double z;
		
		public double X
		{
			get
			{
				return this.x;
			}
			set
			{
				this.x = value;
			}
		}
		
		public double Y
		{
			get
			{
				return this.y;
			}
			set
			{
				this.y = value;
			}
		}
		
		public double Z
		{
			get
			{
				return this.z;
			}
			set
			{
				this.z = value;
			}
		}
    }
}
