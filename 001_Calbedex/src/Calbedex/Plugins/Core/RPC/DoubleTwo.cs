/*
 * Pairs two mutable doubles, X and Y, which are both 0.0 until set and are stored unchecked.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class DoubleTwo
	{
		private double x;
		private double y;
		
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
    }
}
