/*
 * A mutable three-component vector of doubles, X, Y and Z, all 0.0 until set and stored without
 * any range check. Because it is a class, it is shared by reference when passed or assigned, not
 * copied.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class DoubleThree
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
