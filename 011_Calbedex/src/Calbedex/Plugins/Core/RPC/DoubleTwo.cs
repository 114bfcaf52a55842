namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Provides class details about two double values.
    /// </summary>
    public class DoubleTwo
    {
        /// <summary>
        /// Gets or sets X.
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// Gets or sets Y.
        /// </summary>
        public double Y { get; set; }
    }
}
