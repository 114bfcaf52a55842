/*
 * Holds two double components, X and Y, each 0.0 until set.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class DoubleTwo
    {
        double x;
        public double X { get => x; set => x = value; }
        double y;
        public double Y { get => y; set => y = value; }
    }
}
