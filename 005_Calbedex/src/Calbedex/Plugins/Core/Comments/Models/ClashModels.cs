/*
 * Plain data holders for clash tests, their results, clipping planes and location images, all as
 * public fields with no behaviour. The enums here carry no explicit values, so members count from
 * 0 in declared order, and reordering them changes their numbers.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Comments.Models
{
    internal enum ClashTestType
    {
        /// <summary>
        /// Hard is 0, the value an unset TestType field holds.
        /// </summary>
        Hard,
        HardConservative,
        Clearance,
        Duplicate,
        Custom
    }

    internal enum ClashTestStatus
    {
        New,
        Old,
        Partial,
        Complete
    }

    internal enum ClashResultStatus
    {
        New,
        Active,
        Reviewed,
        Approved,
        Resolved
    }

    internal class ClashTests
    {
        public string Name;
        public System.Guid Guid;
    }

    internal class ClashTestModel
    {
        public string TestName;
        public double Tolerance;
        public int TotalClashes;
        public ClashTestType TestType;
        public ClashTestStatus TestStatus;
        public System.DateTime LastTimeTestRan;
    }

    internal class ClippingPlane
    {
        public Vector3D Location;
        public Vector3D Direction;
    }

    internal class LocationImage
    {
        /// <summary>
        /// A list rather than a dictionary, so the same Key may appear more than once.
        /// </summary>
        public List<KeyValueShared> Metadata;
        public byte[] Data;
        public string FileName;
        public string BinaryStoreGuid;
    }

    internal class KeyValueShared
    {
        public string Key;
        public string Value;
    }
}
