/*
 * Plain three-component double vector carried as an RPC data shape.
 */
using System.ServiceModel;

namespace Calbedex.Plugins.Core.RPC
{
    public class DoubleThree
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }
}
