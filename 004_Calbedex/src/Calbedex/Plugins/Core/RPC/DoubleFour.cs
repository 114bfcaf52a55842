/*
 * Holds four doubles read as a 2x2 grid, each in its own mutable field behind a plain property
 * with no checks, so a new instance starts as all zeros.
 */
namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// A 2x2 double array 
    /// </summary>
    public class DoubleFour
    {
        /// <summary>
        /// Stored row by row: the cell at row r, column c is field number 2*r+c in the order x, y,
        /// z, w, so row 1, column 0 is z.
        /// </summary>
        private double x;
        private double y;
        private double z;
        private double w;

        //On a 2x2 array - fields are
        /**
         * X  Y   ->   [X, Y]
         * Z  W   ->   [Z, W]
         */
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

        /// <summary>
        /// W is the bottom-right cell, row 1, column 1.
        /// </summary>
        public double W
        {
            get
            {
                return w;
            }

            set
            {
                w = value;
            }
        }
    }
}
