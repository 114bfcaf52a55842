/// <summary>
/// A helper class that applies FNV-1a hashing to specified string values.
/// </summary>
internal sealed class StringHasher
{
	
	/// <summary>
	/// Calculates the hash for a specified string value.
	/// </summary>
	/// <param name="value">String value to hash.</param>
	/// <returns>String hash (UInt32).</returns>
	internal static uint ComputeHash(string? value)
	{
		unchecked
		{		
			// A null input yields 0, the same result type as a real hash, so callers cannot tell
			// null apart from a string hashing to 0.
			if (value is not null)
			{
				uint hash = 2166136261; // offset-basis value, hardcoded for 32-bit FNV-1a hashes

				for (int i = 0; i < value.Length; i++)
				{
					// Each UTF-16 char is XORed whole, not per byte; wrapping multiplication
					// relies on the unchecked block.
					hash = (value[i] ^ hash) * 16777619; // magic prime, hardcoded for 32-bit FNV-1a hashes
				}

				return hash;
			}

			return default;
		}
	}
}
