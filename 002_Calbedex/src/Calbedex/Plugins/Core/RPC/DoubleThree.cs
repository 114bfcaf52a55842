/*
 * Plain data holder for three double values: X, Y and Z.
 */
namespace Calbedex.Plugins.Core.RPC
{
	public class DoubleThree
	{
		public double X
		{
			get;
			set;
		}

		public double Y
		{
			get;
			set;
		}

		public double Z
		{
			get;
			set;
		}
	}
}
