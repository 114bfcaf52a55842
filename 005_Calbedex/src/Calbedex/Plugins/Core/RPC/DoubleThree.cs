/*
 * Holds three named double components, X, Y and Z, each 0.0 until set.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class DoubleThree
    {
        double x;
        public double X { get => x; set => x = value; }
        double y;
        public double Y { get => y; set => y = value; }
        double z;
        public double Z { get => z; set => z = value; }
    }
}
