/*
 * Plain data record for one clash test: its name, tolerance, total clash count, type, status and
 * when it last ran.
 */
using System;

namespace Calbedex.Plugins.Core.Comments.Models.ClashModels
{
    internal class ClashTestModel
    {
        public string TestName;

        public double Tolerance;

        public int TotalClashes;

        public ClashTest.TestTypeEnum TestType;

        public ClashTest.TestStatusEnum TestStatus;

        public DateTime LastTimeTestRan;
    }
}
