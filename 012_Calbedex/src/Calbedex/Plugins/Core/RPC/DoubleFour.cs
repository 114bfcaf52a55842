/*
 * A mutable four-component vector of doubles, X, Y, Z and W, each 0.0 until set. Because it is a
 * class, assigning it to another variable shares one instance, so a copy needs a new object with
 * each component set. No normalisation or range check is done, so NaN and infinities are stored as
 * given.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class DoubleFour
    {
        private double _x;
        private double _y;
        private double _z;
        private double _w;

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

        public double W
        {
            get
            {
                return _w;
            }

            set
            {
                _w = value;
            }
        }
    }
}
