/// <summary>
/// Hashes a string deterministically by running two shift-add-xor accumulators over its even and
/// odd characters, then mixing them with a fixed multiplier.
/// </summary>
internal sealed class StringHasher
{
	public static int ComputeHash(string text)
	{
		int evenHash = 5381;
		int oddHash = evenHash;
		for (int i = 0; i < text.Length; i += 2)
		{
			evenHash = (evenHash << 5) + evenHash ^ text[i];
			if (i == text.Length - 1)
			{
				break;
			}
			oddHash = (oddHash << 5) + oddHash ^ text[i + 1];
		}
		return evenHash + oddHash * 1566083941;
	}
}
