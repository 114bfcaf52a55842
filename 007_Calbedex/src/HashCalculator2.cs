/// <summary>
/// Folds an int array into one hash: each step rotates the running value left five bits, adds it to
/// itself, then XORs the element; an empty array gives 0.
/// </summary>
internal static class HashCalculator2
{
    public static int ComputeHash(int[] hashCode)
    {
        int result = 0;

        for (int i = 0; i < hashCode.Length; i++)
        {
            result = (((result << 5) | (int)((uint)result >> 27)) + result) ^ hashCode[i];
        }

        return result;
    }
}
