/// <summary>
/// Orders handles by their primary position's fhs and sorts handles without a Secondary after those
/// with one. Nulls compare equal, and so do two missing Secondaries.
/// </summary>
internal struct FhsComparer : System.Collections.Generic.IComparer<TenderHandle> {
    [Version((byte)2)]
    public int Compare(TenderHandle a, TenderHandle b) {
        if (a == null || b == null) {
            return 0;
        }
        if (a.Secondary == null) {
            return b.Secondary != null ? 1 : 0;
        }
        if (b.Secondary == null) {
            return -1;
        }
        return a.Primary.Position.fhs.CompareTo(b.Primary.Position.fhs);
    }
}
