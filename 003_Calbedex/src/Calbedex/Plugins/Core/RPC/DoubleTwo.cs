/*
 * Two-component double pair with settable X and Y for RPC payloads.
 */
using System.ServiceModel;

namespace Calbedex.Plugins.Core.RPC
{
    public class DoubleTwo
    {
        public double X { get; set; }
        public double Y { get; set; }
    }
}
