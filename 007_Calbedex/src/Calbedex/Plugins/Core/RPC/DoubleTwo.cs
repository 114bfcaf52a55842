/*
 * Plain mutable two-component double vector, starting at (0.0, 0.0).
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class DoubleTwo
    {
        private double x;
        private double y;

        public double X { get => x; set => x = value; }
        public double Y { get => y; set => y = value; }
    }
}
