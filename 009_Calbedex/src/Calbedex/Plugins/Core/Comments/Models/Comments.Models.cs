/*
 * Declares enums and model classes that hold only data and have no methods. ClashTestModel
 * combines a ClashTestType and a ClashTestStatus with a name, a tolerance, a clash count and a
 * last-run time. ClippingPlane pairs two Vector32 values. LocationImage holds raw bytes and a list
 * of KeyValueShared metadata entries.
 */
using System;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Comments.Models;
internal enum ClashResultStatus
{
    New,
    Active,
    Reviewed,
    Approved,
    Resolved
}
internal class ClashTestModel
{
    public string TestName;
    public double Tolerance;
    public int TotalClashes;
    public ClashTestType TestType;
    public ClashTestStatus TestStatus;
    /// <summary>
    /// A plain field with no initializer, so it stays DateTime.MinValue until it is assigned.
    /// </summary>
    public DateTime LastTimeTestRan;
}
internal enum ClashTestStatus
{
    New,
    Old,
    Partial,
    Complete
}
internal enum ClashTestType
{
    Hard,
    HardConservative,
    Clearance,
    Duplicate,
    Custom
}
internal class ClashTests
{
    public string Name;
    public Guid Guid;
}
internal class ClippingPlane
{
    public Vector32 Location;
    public Vector32 Direction;
}
internal class KeyValueShared
{
    public string Key;
    public string Value;
}
internal class LocationImage
{
    public List<KeyValueShared> Metadata;
    public byte[] Data;
    public string FileName;
    public string BinaryStoreGuid;
}
