/// <summary>
/// Folds ints into one hash: each step rotates left five bits, adds the old hash, then XORs the
/// value; an empty array gives 0.
/// </summary>
internal static class HashHelper
{
	public static int ComputeHash(int[] values)
	{
		int hash = 0;
		foreach (int value in values)
		{
			hash = (((hash << 5) | (hash >>> 27)) + hash) ^ value;
		}
		return hash;
	}
}
