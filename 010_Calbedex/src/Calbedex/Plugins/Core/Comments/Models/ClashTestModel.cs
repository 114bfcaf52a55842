/*
 * Holds one clash test's summary: its name, tolerance, clash count, test type, status and last run
 * time.
 */
using System;

namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class ClashTestModel
    {
        public string TestName;
        public double Tolerance;
        public int TotalClashes;
        public ClashTestType TestType;
        public ClashTestStatus TestStatus;
        public DateTime LastTimeTestRan;
    }
}
