using System;
using System.Collections.Generic;

namespace SolteNex
{
    /// <summary>
    /// Orders ModelKey values by Primary.Key.Y from largest to smallest. The arguments are swapped,
    /// which reverses the natural order, so a sort puts the highest Y first.
    /// </summary>
    internal struct DescendingRtvComparer : IComparer<ModelKey>
    {
        public int Compare(ModelKey a, ModelKey b)
        {
            return b.Primary.Key.Y.CompareTo(a.Primary.Key.Y);
        }
    }

}
