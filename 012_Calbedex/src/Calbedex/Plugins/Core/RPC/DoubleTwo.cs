/*
 * A mutable pair of doubles, X and Y, both 0.0 until set. Because it is a class, it is shared by
 * reference, so an edit shows to every holder.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class DoubleTwo
    {
        private double _x;
        private double _y;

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
    }
}
