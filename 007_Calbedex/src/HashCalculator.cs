/// <summary>
/// Hashes a string with two shift-and-add accumulators, one over even-index and one over odd-index
/// characters, then combines them with a fixed multiplier.
/// </summary>
internal sealed class HashCalculator
{
    public static int ComputeHash(string value)
    {
        int key = 5381;
        int key2 = key;
        for (int i = 0; i < value.Length; i += 2)
        {
            key = (key << 5) + key ^ value[i];
            if (i == value.Length - 1)
                break;

            key2 = (key2 << 5) + key2 ^ value[i + 1];
        }

        return key + key2 * 1566083941;
    }
}
