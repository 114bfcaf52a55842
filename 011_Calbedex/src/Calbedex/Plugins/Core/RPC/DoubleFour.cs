namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Provides class details about four double values.
    /// </summary>
    public class DoubleFour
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

        /// <summary>
        /// Gets or sets W.
        /// </summary>
        public double W { get; set; }
    }
}
