/// <summary>
/// Returns the inherited GetLength value, as a double, through ReadDouble.
/// </summary>
internal sealed class ValueProvider : TreeNode6 {
    public double ReadDouble() {
        return GetLength();
    }
}
