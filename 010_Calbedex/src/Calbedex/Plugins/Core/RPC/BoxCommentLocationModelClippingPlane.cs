namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Data for a model clipping plane
    /// </summary>
    public class BoxCommentLocationModelClippingPlane
    {
        /// <summary>
        /// Location of the clipping plane at the model's origin
        /// </summary>
        private DoubleThree location;

        /// <summary>
        /// Direction is given by clip plane's normal vector towards whichever 
        ///side is cut off (where model should be invisible if Active is true)
        /// </summary>
        private DoubleThree direction;

        /// <summary>
        /// Location of the clipping plane at the model's origin
        /// </summary>
        public DoubleThree Location
        {
            // Returns the stored reference itself, so changes made through it affect this plane.
            get
            {
                return this.location;
            }

            set
            {
                this.location = value;
            }
        }

        /// <summary>
        /// Direction is given by clip plane's normal vector towards whichever 
        ///side is cut off (where model should be invisible if Active is true)
        /// </summary>
        public DoubleThree Direction
        {
            // Direction is a normal vector; only its orientation marks the cut side, per the field
            // comment.
            get
            {
                return this.direction;
            }

            set
            {
                this.direction = value;
            }
        }
    }
}
