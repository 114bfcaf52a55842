/*
 * Holds six doubles giving the lower and upper bound on each of the X, Y and Z axes, as a plain
 * settable data object with no behavior.
 */
namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Setters store each bound as given, and nothing checks that a Min is at most its matching
    /// Max. A new instance has all six bounds at 0, so a reader cannot tell an unset instance from
    /// one collapsed at the origin.
    /// </summary>
    public class AppAABB
    {
        private double xMinField;
        private double xMaxField;
        private double yMinField;
        private double yMaxField;
        private double zMinField;
        private double zMaxField;
        public double XMin
        {
            get
            {
                return this.xMinField;
            }
            set
            {
                this.xMinField = value;
            }
        }
        public double XMax
        {
            get
            {
                return this.xMaxField;
            }
            set
            {
                this.xMaxField = value;
            }
        }
        public double YMin
        {
            get
            {
                return this.yMinField;
            }
            set
            {
                this.yMinField = value;
            }
        }
        public double YMax
        {
            get
            {
                return this.yMaxField;
            }
            set
            {
                this.yMaxField = value;
            }
        }
        public double ZMin
        {
            get
            {
                return this.zMinField;
            }
            set
            {
                this.zMinField = value;
            }
        }
        public double ZMax
        {
            get
            {
                return this.zMaxField;
            }
            set
            {
                this.zMaxField = value;
            }
        }
    }
}
