/*
 * Holds three double components X, Y and Z as a mutable reference type; each starts at 0 and is
 * stored as given.
 */
namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Because this is a class, one instance assigned to several properties is shared, so setting X
    /// through one reference affects all of them.
    /// </summary>
    public class DrawingInfoVec3
    {
        private double xField;
        private double yField;
        private double zField;
        public double X
        {
            get
            {
                return this.xField;
            }
            set
            {
                this.xField = value;
            }
        }
        public double Y
        {
            get
            {
                return this.yField;
            }
            set
            {
                this.yField = value;
            }
        }
        public double Z
        {
            get
            {
                return this.zField;
            }
            set
            {
                this.zField = value;
            }
        }
    }
}
