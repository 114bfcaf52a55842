/*
 * Orders resource keys with larger Handle.qzn.ndu values first by comparing y with x.
 */
using System.Collections.Generic;

internal struct DescendingTimestampComparer : IComparer<ResourceKey> {
  public int Compare(ResourceKey x, ResourceKey y) {
    long other = y.Handle.qzn.ndu;
    return other.CompareTo(x.Handle.qzn.ndu);
  }
}
