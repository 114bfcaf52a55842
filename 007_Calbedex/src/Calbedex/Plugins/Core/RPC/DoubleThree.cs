/*
 * Plain mutable three-component double vector. X, Y and Z start at 0.0.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class DoubleThree
    {
        private double x;
        private double y;
        private double z;

        public double X { get => x; set => x = value; }
        public double Y { get => y; set => y = value; }
        public double Z { get => z; set => z = value; }
    }
}
