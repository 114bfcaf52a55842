/// <summary>
/// Computes a 32-bit FNV-1a hash over UTF-16 chars; null gives 0, and empty gives 2166136261.
/// </summary>
internal sealed class Fnv1aHasher
{
	internal static uint ComputeHash(string text)
	{
		uint result = 0u;
		if (text != null)
		{
			result = 2166136261u;
			for (int i = 0; i < text.Length; i++)
			{
				result = (text[i] ^ result) * 16777619u;
			}
		}
		return result;
	}
}
