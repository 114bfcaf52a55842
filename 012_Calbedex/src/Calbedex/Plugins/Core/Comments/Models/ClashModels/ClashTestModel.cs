using System;

namespace Calbedex.Plugins.Core.Comments.Models.ClashModels
{
    /// <summary>
    /// Model representing a clash model.
    /// </summary>
    internal class ClashTestModel
    {
        /// <summary>
        /// The clash test name.
        /// </summary>
        public string TestName;
        /// <summary>
        /// The clash test tolerance.
        /// </summary>
        public double Tolerance;
        /// <summary>
        /// The clash test clash count.
        /// </summary>
        public int TotalClashes;
        /// <summary>
        /// The clash type.
        /// </summary>
        public ClashTestType TestType;
        /// <summary>
        /// The clash status.
        /// </summary>
        public ClashTestStatus TestStatus;
        /// <summary>
        /// The last time the test ran.
        /// </summary>
        public DateTime LastTimeTestRan;
    }
}
