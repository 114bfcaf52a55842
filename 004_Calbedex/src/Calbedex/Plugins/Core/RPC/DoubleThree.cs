/*
 * Holds an X, Y and Z double as three mutable fields behind plain properties; nothing checks the
 * values, so NaN or infinity pass through unchanged and a new instance starts as all zeros.
 */
namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// An X, Y and Z double
    /// </summary>
    public class DoubleThree
    {
        /// <summary>
        /// Each property reads and writes only its own field, so setting one axis leaves the other
        /// two as they were.
        /// </summary>
        private double x;
        private double y;
        private double z;

        public double X
        {
            get
            {
                return x;
            }

            set
            {
                x = value;
            }
        }

        public double Y
        {
            get
            {
                return y;
            }

            set
            {
                y = value;
            }
        }

        public double Z
        {
            get
            {
                return z;
            }

            set
            {
                z = value;
            }
        }
    }
}
