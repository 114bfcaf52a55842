/*
 * Declares plain data shapes for clash tests and related items. These are a test's name,
 * tolerance, clash count, type, status and last run time; a test's name with its Guid; a clipping
 * plane given as two vectors; string key/value pairs; and an image with metadata, raw bytes, a
 * file name and a store id. The types hold only public fields and carry no logic.
 */
using System;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Comments.Models
{
    internal enum ClashResultStatus
    {
        New, Active, Reviewed, Approved, Resolved
    }

    internal class ClashTestModel
    {
        public string TestName;

        public double Tolerance;

        public int TotalClashes;

        public ClashTestType TestType;

        public ClashTestStatus TestStatus;

        public DateTime LastTimeTestRan;
    }

    internal enum ClashTestStatus
    {
        New, Old, Partial, Complete
    }

    internal enum ClashTestType
    {
        Hard, HardConservative, Clearance, Duplicate, Custom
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
}
