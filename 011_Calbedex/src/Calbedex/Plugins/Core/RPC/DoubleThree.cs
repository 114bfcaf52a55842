namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Provides class details about three double values.
    /// </summary>
    public class DoubleThree
    {
        /// <summary>
        /// Gets or sets X.
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// Gets or sets Y.
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        /// Gets or sets Z.
        /// </summary>
        public double Z { get; set; }
    }
}
