/*
 * Holds four mutable doubles, X, Y, Z and W. Each starts at 0.0, and the setters store any value
 * unchanged, including NaN or infinity.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class DoubleFour
	{
		private double x;
		private double y;
		private double z;
		private double w;
		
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
		
		public double W
		{
			get
			{
				return this.w;
			}
			set
			{
				this.w = value;
			}
		}
    }
}
