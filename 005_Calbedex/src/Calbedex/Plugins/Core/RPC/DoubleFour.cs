/*
 * Holds four named double components, X, Y, Z and W, each of which reads 0.0 until it is set.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class DoubleFour
    {
        double x;
        public double X { get => x; set => x = value; }
        double y;
        public double Y { get => y; set => y = value; }
        double z;
        public double Z { get => z; set => z = value; }
        double w;
        public double W { get => w; set => w = value; }
    }
}
