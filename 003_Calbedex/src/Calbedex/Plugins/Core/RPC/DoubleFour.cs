/*
 * Holds four double components, X, Y, Z and W, each starting at zero and read and written
 * directly.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class DoubleFour
    {
        double x;
        double y;
        double z;
        double w;
        public double X { get => x; set => x = value; }
        public double Y { get => y; set => y = value; }
        public double Z { get => z; set => z = value; }
        public double W { get => w; set => w = value; }
    }
}
