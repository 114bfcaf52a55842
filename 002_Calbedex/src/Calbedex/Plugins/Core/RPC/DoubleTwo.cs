/*
 * Plain data holder for a pair of double values, X and Y.
 */
namespace Calbedex.Plugins.Core.RPC
{
	public class DoubleTwo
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
	}
}
