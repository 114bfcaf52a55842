/*
 * Holds four double components, X, Y, Z and W, as independently settable properties.
 */
using Calbedex.Plugins.Core;

namespace Calbedex.Plugins.Core.RPC
{
    public class DoubleFour
    {
        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        public double W { get; set; }
    }
}
