namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// An X and Y double
    /// </summary>
    public class DoubleTwo
    {
        private double x;
        private double y;

        /// <summary>
        /// The X double
        /// </summary>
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
        /// <summary>
        /// The Y double
        /// </summary>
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
    }
}
