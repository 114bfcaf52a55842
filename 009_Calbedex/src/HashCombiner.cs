/// <summary>
/// Folds an int array into one hash. Each step rotates the hash left five bits, adds the old hash
/// and XORs the element; an empty array gives 0.
/// </summary>
internal static class HashCombiner
{
    public static int ComputeHash(int[] s1)
    {
        var hash1 = 0;

        foreach (var n in s1)
        {
            hash1 = ((hash1 << 5) | (hash1 >>> 27)) + hash1 ^ n;
        }

        return hash1;
    }
}
