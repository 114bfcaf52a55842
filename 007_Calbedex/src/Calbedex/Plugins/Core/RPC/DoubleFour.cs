/*
 * Plain mutable four-component double vector. X, Y, Z and W all start at 0.0 until set.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class DoubleFour
    {
        private double x;
        private double y;
        private double z;
        private double w;

        public double X { get => x; set => x = value; }
        public double Y { get => y; set => y = value; }
        public double Z { get => z; set => z = value; }
        public double W { get => w; set => w = value; }
    }
}
