/*
 * Holds a settable X, Y and Z triple of doubles; because it is a class, one instance assigned to
 * two owners shares every later edit.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class DrawingInfoVec3
    {
		private double _x;

		private double _y;

		private double _z;

		public double X
		{
			get
			{
				return _x;
			}
			set
			{
				_x = value;
			}
		}

		public double Y
		{
			get
			{
				return _y;
			}
			set
			{
				_y = value;
			}
		}

		public double Z
		{
			get
			{
				return _z;
			}
			set
			{
				_z = value;
			}
		}
	}
}
