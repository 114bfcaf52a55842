/*
 * Carries one clash test's name, tolerance, clash count, type, status and the time it last ran,
 * all as public fields.
 */
using System;

namespace Calbedex.Plugins.Core.Comments.Models.ClashModels
{
    class ClashTestModel
    {
        public string TestName;
        public double Tolerance;
        public int TotalClashes;
        public ClashTestType TestType;
        public ClashTestStatus TestStatus;
        public DateTime LastTimeTestRan;
    }
}
